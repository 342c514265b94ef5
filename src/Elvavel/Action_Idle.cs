/*
 * An action that can always be chosen; performing it only spends manaCost and restarts the
 * cooldown, which uses up the actor's turn.
 */
using System;
using UnityEngine;

namespace Elvavel
{	
	[AddComponentMenu("Scripts/Elvavel/Actions/Action_Idle")]
	public class Action_Idle : Action
	{		
        public override bool CanPerform(object info)
        {
        	return true;
        }
        
		public override void Perform(object info)
		{
			base.Perform(info);
		}
	}
}
