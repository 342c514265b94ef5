/*
 * Holds one actor's combat numbers as Attribute objects, plus plain growth and range fields, and
 * does the arithmetic over them. CreateBasedStats gives a capped starting set. Set copies
 * attributes one by one and Add sums them, and Serialize and Deserialize turn ten of them into a
 * text line and back in one fixed order. GetCalculatedStats builds a fresh set from the growth
 * fields, and the remaining methods roll attack and crit values. Unit.Init builds each unit's
 * runtime stats with CreateBasedStats followed by Add.
 */
using Elvavel;
using static Elvavel.Framework;
using System;
using UnityEngine;
using Attribute = Elvavel.Attribute;

[Serializable]
public class Stats
{
    public int level;   
    /// <summary>
    /// Set, Add and the serializers never touch these plain floats. GetCalculatedStats reads only
    /// the growth ones.
    /// </summary>
    public float baseHealth;
    public float growthHealth;
    public float baseMinAttack;
    public float growthMinAttack;
    public float baseMaxAttack;
    public float growthMaxAttack;

    /// <summary>
    /// These range fields are hidden in the Inspector and are not copied by Set or Add.
    /// Unit.GetMovablePoints reads moveRange from a unit's template stats.
    /// </summary>
    [HideInInspector]
    public int attackRange = 1;
    [HideInInspector]
    public int moveRange = 1;
    [HideInInspector]
    public float moveTime = 0.12f;

    [Tooltip("Health of an Actor. Once it reaches its minimum value, the Actor will die.")]
    public Attribute health = new Attribute();
    public Attribute healthRegen = new Attribute();
    public Attribute damageReduction = new Attribute();

    [Tooltip("Attack power of an Actor. Its value represents how much health to take away from an enemy Actor.")]
    public Attribute minAttack = new Attribute();
    public Attribute maxAttack = new Attribute();

    [Tooltip("Change to dodge an incoming attack. Should range from 0% to 100%.")]
    public Attribute evasionChance = new Attribute();

    [Tooltip("Chance to land a critical when attacking. Should range from 0% to 100%.")]
    public Attribute criticalChance = new Attribute();

    public Attribute lifeSteal = new Attribute();

    [Tooltip("How much damage is increased by when a critical hit is landed. A value of 1 means 1% more damage.")]
    public Attribute criticalDamage = new Attribute();

    public Attribute goldBonus = new Attribute();
    public Attribute gameSpeedBonus = new Attribute();


    public Stats()
    {

    }

    /// <summary>
    /// SetMaxLimit gives evasionChance a limit of 35 and damageReduction a limit of 20. Unit.Init
    /// adds a unit's extra stats on top of this set.
    /// </summary>
    public static Stats CreateBasedStats()
    {
        Stats stats = new Stats();

        stats.evasionChance.SetMaxLimit(35f);
        stats.damageReduction.SetMaxLimit(20f);

        return stats;
    }

    /// <summary>
    /// Covers all eleven attributes through Attribute.Set. level, the base and growth floats and
    /// the range fields keep their own values.
    /// </summary>
    public void Set(Stats a)
    {
        this.health.Set(a.health);
        this.healthRegen.Set(a.healthRegen);
        this.damageReduction.Set(a.damageReduction);
        this.minAttack.Set(a.minAttack);
        this.maxAttack.Set(a.maxAttack);

        this.evasionChance.Set(a.evasionChance);
        this.criticalChance.Set(a.criticalChance);
        this.criticalDamage.Set(a.criticalDamage);
        this.lifeSteal.Set(a.lifeSteal);

        this.goldBonus.Set(a.goldBonus);
        this.gameSpeedBonus.Set(a.gameSpeedBonus);
    }

    /// <summary>
    /// Sums the same eleven attributes with the Attribute + operator and assigns each result back
    /// to its field.
    /// </summary>
    public void Add(Stats a)
    {
        this.health += a.health;
        this.healthRegen += a.healthRegen;
        this.damageReduction += a.damageReduction;
        this.minAttack += a.minAttack;
        this.maxAttack += a.maxAttack;
        this.evasionChance += a.evasionChance;
        this.criticalChance += a.criticalChance;
        this.criticalDamage += a.criticalDamage;
        this.lifeSteal += a.lifeSteal;
        this.goldBonus += a.goldBonus;
        this.gameSpeedBonus += a.gameSpeedBonus;
    }

    /// <summary>
    /// Appends ten attribute strings, leaving out lifeSteal, and ends with " | ". Deserialize reads
    /// them back in exactly this order.
    /// </summary>
    public string Serialize(LoadStyle loadStyle)
    {
        string serializeString = string.Empty;

        serializeString += this.health.Serialize(loadStyle);
        serializeString += this.healthRegen.Serialize(loadStyle);
        serializeString += this.damageReduction.Serialize(loadStyle);
        serializeString += this.minAttack.Serialize(loadStyle);
        serializeString += this.maxAttack.Serialize(loadStyle);
        serializeString += this.evasionChance.Serialize(loadStyle);
        serializeString += this.criticalChance.Serialize(loadStyle);
        serializeString += this.criticalDamage.Serialize(loadStyle);
        serializeString += this.goldBonus.Serialize(loadStyle);
        serializeString += this.gameSpeedBonus.Serialize(loadStyle);

        serializeString += " | ";

        return serializeString;
    }

    public void Deserialize(LoadStyle loadStyle, string fileLine)
    {
        // Splitting on single spaces means two spaces in a row give an empty token, which shifts
        // every later read.
        string[] splitString = fileLine.Split(' ');

        // Each attribute takes the next three tokens, joined again with spaces. C# evaluates the
        // k++ operands left to right, so health gets tokens 0 to 2, healthRegen gets 3 to 5, and
        // so on up to 29. Fewer than 30 tokens throws IndexOutOfRangeException.
        int k = 0;

        this.health.Deserialize(loadStyle, splitString[k++] + " " + splitString[k++] + " " + splitString[k++]);
        this.healthRegen.Deserialize(loadStyle, splitString[k++] + " " + splitString[k++] + " " + splitString[k++]);
        this.damageReduction.Deserialize(loadStyle, splitString[k++] + " " + splitString[k++] + " " + splitString[k++]);
        this.minAttack.Deserialize(loadStyle, splitString[k++] + " " + splitString[k++] + " " + splitString[k++]);
        this.maxAttack.Deserialize(loadStyle, splitString[k++] + " " + splitString[k++] + " " + splitString[k++]);
        this.evasionChance.Deserialize(loadStyle, splitString[k++] + " " + splitString[k++] + " " + splitString[k++]);
        this.criticalChance.Deserialize(loadStyle, splitString[k++] + " " + splitString[k++] + " " + splitString[k++]);
        this.criticalDamage.Deserialize(loadStyle, splitString[k++] + " " + splitString[k++] + " " + splitString[k++]);
        this.goldBonus.Deserialize(loadStyle, splitString[k++] + " " + splitString[k++] + " " + splitString[k++]);
        this.gameSpeedBonus.Deserialize(loadStyle, splitString[k++] + " " + splitString[k++] + " " + splitString[k++]);
    }

    /// <summary>
    /// Attack and health come only from the growth fields, times multiplyValue plus the level
    /// argument (not the level field). For example, growthMinAttack 2 with multiplyValue 1 and
    /// level 4 gives 2*1 + 2*4 = 10, passed as both arguments of Set. Other attributes of the
    /// result keep their defaults.
    /// </summary>
    public Stats GetCalculatedStats(int multiplyValue, int level)
    {
        float floatLevel = level;
        Stats stats = new Stats();

        float attackCalculate = (this.growthMinAttack * multiplyValue) + (this.growthMinAttack * floatLevel);
        stats.minAttack.Set(attackCalculate, attackCalculate);

        attackCalculate = (this.growthMaxAttack * multiplyValue) + (this.growthMaxAttack * floatLevel);
        stats.maxAttack.Set(attackCalculate, attackCalculate);

        attackCalculate = (this.growthHealth * multiplyValue) + (this.growthHealth * floatLevel);
        stats.health.Set(attackCalculate, attackCalculate);

        return stats;
    }

    /// <summary>
    /// Wraps one attack roll together with the Max of criticalChance and criticalDamage.
    /// </summary>
    public DamageValue GetBasicDamage()
    {
        return new DamageValue(GetRandomAttack(), criticalChance.Max, criticalDamage.Max);
    }

    /// <summary>
    /// The roll is scaled and then truncated, so 7 times 1.5 = 10.5 becomes 10.
    /// </summary>
    public DamageValue GetBasicDamage(float bonusDamage)
    {
        return new DamageValue((long)(GetRandomAttack() * bonusDamage), criticalChance.Max, criticalDamage.Max);
    }

    /// <summary>
    /// Both bounds are rounded up. UnityEngine's int Random.Range excludes its upper bound, so one
    /// is added to it for the maximum attack itself to be rolled.
    /// </summary>
    public int GetRandomAttack()
    {
        // For example, minAttack 3.2 and maxAttack 5.1 become 4 and 6, so the roll is 4, 5 or 6.
        int minAttack = (int)System.Math.Ceiling(this.minAttack.Max);
        int maxAttack = (int)System.Math.Ceiling(this.maxAttack.Max);

        return UnityEngine.Random.Range(minAttack, maxAttack + 1);
    }

    public bool CanCrit()
    {
        // The roll is 0 to 99 and the test is <, so a chance of 0 never crits and 100 always does.
        return UnityEngine.Random.Range(0, 100) < criticalChance.Max;
    }

    /// <summary>
    /// The bonus is truncated before it is added, so 15 damage with 10 adds 1.5, cut to 1, giving
    /// 16.
    /// </summary>
    public int GetFinalDamageAfterCrit(int damage)
    {
        // criticalDamage is an extra percent on top of the damage. For example, 200 damage with 50
        // gives 300.
        damage += (int)(damage * (criticalDamage.Max / 100f));

        return damage;
    }

    /// <summary>
    /// For example, Max 100 and Current 65 give 35.
    /// </summary>
    public float GetMissingHealth() { return health.Max - health.Current; }
    /// <summary>
    /// Passes Max as both arguments of health.Set.
    /// </summary>
    public void ResetHp()
    {
        health.Set(health.Max, health.Max);
    }

    /// <summary>
    /// Writes one console line per attribute. The attack line also shows each Percentage.
    /// </summary>
    public void Log()
    {
        Debug.Log(string.Format("dmg: {0}~{1}, percentage: {2}~{3}", minAttack.Max, maxAttack.Max, minAttack.Percentage, maxAttack.Percentage));
        Debug.Log(string.Format("life steal: {0}", lifeSteal.Max));
        Debug.Log(string.Format("hp: {0}, percentage: {1}", health.Max, health.Percentage));
        Debug.Log(string.Format("hp regen: {0}", healthRegen.Max));
        Debug.Log(string.Format("crit: {0}", criticalChance.Max));
        Debug.Log(string.Format("crit dmg: {0}", criticalDamage.Max));
        Debug.Log(string.Format("dmg reduction: {0}", damageReduction.Max));
        Debug.Log(string.Format("gold: {0}", goldBonus.Max));
        Debug.Log(string.Format("game speed: {0}", gameSpeedBonus.Max));
    }

    /// <summary>
    /// Only the attack and life steal lines of Log.
    /// </summary>
    public void LogDamage()
    {
        Debug.Log(string.Format("dmg: {0}~{1}, percentage: {2}~{3}", minAttack.Max, maxAttack.Max, minAttack.Percentage, maxAttack.Percentage));
        Debug.Log(string.Format("life steal: {0}", lifeSteal.Max));
    }

    /// <summary>
    /// Only the crit lines of Log.
    /// </summary>
    public void LogCrit()
    {
        Debug.Log(string.Format("crit: {0}", criticalChance.Max));
        Debug.Log(string.Format("crit dmg: {0}", criticalDamage.Max));
    }
}
