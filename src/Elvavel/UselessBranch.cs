/*
 * Using the branch spends one use and posts a message; the override adds no other effect.
 */
namespace Elvavel
{
    [UnityEngine.AddComponentMenu("Scripts/Elvavel/Items/General/Useless Branch")]
    public class UselessBranch : Item
    {
        public override void OnUse()
        {
            base.OnUse();

            ELVAVEL_UI.instance.messageBox.AddEntry("This branch is useless.. why would I pick it up?");
        }
    }
}
