/// <summary>
/// Stores the runtime class name in type; GetStats returns a new default Stats.
/// </summary>
public class SavedItem
{
    public string type;
    
    public SavedItem()
    {
        type = this.GetType().ToString();
    }
    
    public virtual Stats GetStats()
    {
        return new Stats();
    }
}
