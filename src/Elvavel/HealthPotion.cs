/*
 * Using the potion spends one use, passes its own current health stat to Modify on the owner's
 * health, and reports the amount in the message box.
 */
namespace Elvavel
{
    [UnityEngine.AddComponentMenu("Scripts/Elvavel/Items/Consumables/Health Potion")]
    public class HealthPotion : Item
    {
        public override void OnUse()
        {
            base.OnUse();

            owner.statistics.health.Modify(statistics.health.Current);
            ELVAVEL_UI.instance.messageBox.AddEntry("Restored " + statistics.health.Current + " HP!");
        }
    }
}
