/*
 * Boots the game and drives the turn loop from Unity's Update. Start initializes Framework first,
 * sets an orthographic camera, and loads the saved game or else startMapID. Each frame it advances
 * turns while no input is needed and restarts at startMapID when the main actor is destroyed.
 * While input is needed, it keeps the camera on the current actor and simulates the turn only once
 * that actor's AI has set an action.
 */
using System;
using UnityEngine;

namespace Elvavel
{	
	[AddComponentMenu("Scripts/Elvavel/Client/Client")]
	public class Client : MonoBehaviour
	{
		public int cameraSize = 7;
		
		[Tooltip("Which map to first load when the game boots up. Index starts from 1.")]
		public int startMapID = 1;
		
		void Start ()
		{
			// our framework singleton must initialize first!
			Framework.Init();

    		Framework.mainCamera.orthographic = true;
    		Framework.mainCamera.orthographicSize = cameraSize;

			// load the game, or if we can't, simply start a new one
			if (!Framework.LoadGame())
			{
				Framework.LoadMap(startMapID);
			}
		}
		
		void Update ()
		{
			switch (Framework.TurnState)
			{
				case TurnBasedSystem.TurnState.NotYetPerformed:
				case TurnBasedSystem.TurnState.TurnEnded:
					Framework.SimulateTurn();
					break;
					
				case TurnBasedSystem.TurnState.MainActorDestroyed:
				{
					Framework.QuitGame();
					Framework.LoadMap(startMapID);
					break;
				}
					
				case TurnBasedSystem.TurnState.ActorRequiresUserInput:
				{
					Actor mainActor = Framework.CurrentActor;
					
					// maintain camera relative to main actor
					Framework.mainCamera.transform.parent = mainActor.transform;
					Framework.mainCamera.transform.localPosition = new Vector3(0, 0, -10f);
					
					// With no key pressed no action is set, so this state repeats every frame
					// until input arrives.
					if (mainActor.ComputeAction())
					{
						Framework.SimulateTurn();
					}
					break;
				}
			}	
		}
	}
}
