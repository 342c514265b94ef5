/*
 * Equipping the sword runs the empty base hook, then posts a message to the UI message box.
 */
namespace Elvavel
{
    [UnityEngine.AddComponentMenu("Scripts/Elvavel/Items/Weapons/SimpleSword")]
    public class SimpleSword : Item
    {
        public override void OnEquip()
        {
            base.OnEquip();

            ELVAVEL_UI.instance.messageBox.AddEntry("Oooh, now we're talking!");
        }
    }
}
