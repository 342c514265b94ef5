/*
 * Runs an energy-based turn loop as an iterator that can be resumed. In each mini turn every
 * living actor, the one with most energy first, gains ENERGY_PER_MINI_TURN and acts while its
 * energy is at least ENERGY_THRESHOLD, paying the cost of each action. Actors with no health left
 * are destroyed instead. Every tenth mini turn all actors get OnTurnEnd.
 */
using System.Collections.Generic;

namespace Elvavel
{
	public class TurnBasedSystem
	{
		public enum TurnState
		{
			NotYetPerformed,
			ActorRequiresUserInput,
			MainActorDestroyed,
			TurnEnded
		}

		const float numberOfMiniTurns = 10f;

		public const int ENERGY_PER_MINI_TURN = 100;
		public const int ENERGY_THRESHOLD = 1000;

		public Actor CurrentActor { get; private set; }

		IEnumerator<TurnState> iterator;
		int miniTurnCounter;
		Map mapRef;

		public void SetMapRef(Map mapRef)
		{
			this.mapRef = mapRef;
		}

		/// <summary>
		/// SetMapRef must be called first. Each call runs until the next pause:
		/// ActorRequiresUserInput, after which the caller sets the action and calls again so that
		/// PerformAction runs, or TurnEnded.
		/// </summary>
		public TurnState Perform()
		{
			if (iterator == null)
			{
				iterator = ProcessMiniTurn().GetEnumerator();
			}
			iterator.MoveNext();
			if (iterator == null)
			{
				return TurnState.NotYetPerformed;
			}
			return iterator.Current;
		}

		IEnumerable<TurnState> ProcessMiniTurn()
		{
			while (true)
			{
				// Process miniturns
				List<Actor> actors = new List<Actor>();
				foreach (KeyValuePair<int, Actor> entry in mapRef.registeredActorsRef)
				{
					actors.Add(entry.Value);
				}
				actors.Sort(CompareActorsByEnergy);
				for (int i = 0; i < actors.Count; i++)
				{
					Statistics stat = actors[i].GetTotalStatistics();
					if (stat.health.ReachedMin())
					{
						Framework.DestroyMapObject(actors[i].GetMapObject(), null);
					}
					else
					{
						CurrentActor = actors[i];

						CurrentActor.statistics.energy.Modify(ENERGY_PER_MINI_TURN);
						// Example: 950 energy plus 100 is 1050, so the actor acts; an action
						// costing 100 brings it back to 950, and it waits for the next mini turn.
						while (CurrentActor.statistics.energy.Current >= ENERGY_THRESHOLD)
						{
							if (CurrentActor.requiresUserInput)
							{
								// Wait for user input.
								yield return TurnState.ActorRequiresUserInput;
							}
							else
							{
								// Let the actor compute what it wants to do next.
								CurrentActor.ComputeAction();
							}
						
							CurrentActor.PerformAction();
							CurrentActor.statistics.energy.Modify(-CurrentActor.GetActionCost());
						}
					}
				}

				// Do turn based actions after we do mini turns.
				// I.e. Regeneration.
				if (++miniTurnCounter == numberOfMiniTurns)
				{
					miniTurnCounter = 0;
					for (int actorIndex = 0; actorIndex < actors.Count; actorIndex++)
					{
						actors[actorIndex].OnTurnEnd();
					}
					
					yield return TurnState.TurnEnded;
				}
			}
		}

		static int CompareActorsByEnergy(Actor a, Actor b)
		{
			if (a.statistics.energy.Current < b.statistics.energy.Current)
			{
				return 1;
			}
			else if (a.statistics.energy.Current > b.statistics.energy.Current)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}
	}
}
