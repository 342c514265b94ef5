/*
 * Summoned hero that lasts four attacks. Each DecreseAttackCount lowers the shown count, and at
 * zero the protector zeroes its health and runs OnDie, which notifies the registered listener,
 * such as the summoning Druid.
 */
using UnityEngine;

public class DruidProtector : Hero {

	[SerializeField]
	private GameObject chargeGameObject;
	[SerializeField]
	private TextMesh chargeCountText;
	private int maxAttackCount;

	private DruidProtectorListener listener;

	public interface DruidProtectorListener
	{
	   /// <summary>
	   /// Called from OnDie, whether the protector was killed or ran out of attacks.
	   /// </summary>
	   void OnProtectorDisappeared();
	}

	public override void Init(int level, Stats additionalStats) {
		base.Init(level, additionalStats);
		heroClass = GameContants.HeroClass.DruidProtector.Value;
		chargeGameObject.SetActive(false);
		maxAttackCount = 4;
		chargeCountText.text = maxAttackCount.ToString();
		FadeIn();
	}

	public void SetDruidProtectorListener(DruidProtectorListener listener) {
		this.listener = listener;
	}

	public override void OnMovedToNewDungeon() {
		base.OnMovedToNewDungeon();
	}

	public override void OnArrivedToNewDungeon() {
		base.OnArrivedToNewDungeon();
	}

	public void DecreseAttackCount() {
		maxAttackCount--;
		chargeCountText.text = maxAttackCount.ToString();
		// Only exactly zero triggers the self-kill; the text updates first, so it shows 0.
		if (maxAttackCount == 0) {
			KillMySelf();
		}
	}

	public override void OnDie() {
		base.OnDie();
		if (listener!=null)
		{
			listener.OnProtectorDisappeared();
		}
	}

	private void KillMySelf() {
		currentStats.health.Set(0, 0);
		OnDie();
	}
}
