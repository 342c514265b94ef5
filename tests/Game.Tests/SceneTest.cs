using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// What the test classes that start scenes share: a data folder of their own in the temp folder (GAME_DATA_DIR),
// offline (GAME_OFFLINE=1) and with the log quiet unless a class says otherwise; after each test the engine is
// reset, the settings cleared and the folder deleted. And the player's input and the screen, as most of them read them.
public abstract class SceneTest : IDisposable
{
	protected readonly string dataDir;
	readonly bool dataDirMayBeMissing;

	// name: the start of the data folder's name; dataSubfolder: where in it GAME_DATA_DIR points (null: the tests set
	// GAME_DATA_DIR themselves); dataDirMayBeMissing: a test need not have made the data folder by its end.
	protected SceneTest(string name, bool offline = true, bool quiet = true, string dataSubfolder = "", bool dataDirMayBeMissing = false)
	{
		dataDir = Path.Combine(Path.GetTempPath(), name + Guid.NewGuid().ToString("N"));
		this.dataDirMayBeMissing = dataDirMayBeMissing;
		if (dataSubfolder != null) Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dataDir, dataSubfolder));
		if (offline) Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
		if (quiet) Debug.Quiet = true;
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Debug.Quiet = false;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
		if (!dataDirMayBeMissing || Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
	}

	// The player's input lines; each must run without an error. Returns what the screen showed.
	protected static string Play(params string[] lines)
	{
		StringWriter screen = new StringWriter();
		foreach (string line in lines.SelectMany(l => l.Split('\n')))
		{
			Assert.True(Player.Execute(line, screen));
		}
		string shown = screen.ToString();
		Assert.Empty(Engine.Errors);
		Assert.False(shown.Contains("error:") || shown.Contains("not clickable"), shown);
		return shown;
	}

	// The screen as `show` prints it.
	protected static string Show()
	{
		StringWriter output = new StringWriter();
		Player.Show(output);
		return output.ToString();
	}
}
