/*
 * Loads the hero_names resource once per instance through the private constructor and forwards
 * each random-name request to it.
 */
using UnityEngine;

public class HeroNameGenerator
{
    private HeroName heroName;
        
    private HeroNameGenerator() {
        heroName = HeroName.Create("hero_names");
    }

    public static HeroNameGenerator Create() {
        return new HeroNameGenerator();
    }

    public string GetRandomHeroName() {
        return heroName.GetRandomHeroName();
    }
}
