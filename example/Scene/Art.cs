using System;
using System.Linq;
using UnityEngine;

namespace Example
{
    public partial class TapHeroStart
    {
        private const int SKILL_ICONS_PER_HERO = 7;
        private const int DIAMOND_PACK_ICONS = 6;
        private const int PERK_ICONS = 4;

        // Missing art: blank sprites, as many as the game's ids ask for.
        private void WireArt()
        {
            Component icons = SceneObject("IconsCache");
            Type heroIcons = m_game.GetType("Telvano.TapHero.HeroCacheIcons");
            int heroes = Enum.GetValues(m_game.GetType("Telvano.TapHero.HeroID")).Length - 1; // less the Player
            Array hero = Array.CreateInstance(heroIcons, heroes);
            for (int i = 0; i < heroes; i++)
                hero.SetValue(HeroIcons(heroIcons, "Hero" + (i + 1)), i);
            Set(icons, "Hero", hero);
            Set(icons, "PlayerBoy", HeroIcons(heroIcons, "PlayerBoy"));
            Set(icons, "Diamonds", Blanks(DIAMOND_PACK_ICONS, "Diamonds"));
            Set(icons, "Achievements", Blanks(Enum.GetValues(m_game.GetType("Telvano.TapHero.Metrics")).Length, "Achievement"));
            Set(icons, "AlliesWeapons", Blanks(Enum.GetValues(m_game.GetType("Telvano.TapHero.AllyWeaponID")).Length, "AllyWeapon"));
            Set(SceneObject("PerksPanel"), "Icons", Blanks(PERK_ICONS, "Perk"));
        }

        private static object HeroIcons(Type heroIcons, string name)
        {
            object icons = Activator.CreateInstance(heroIcons);
            Set(icons, "Avatar", Blank(name));
            Set(icons, "SkillIcon", Blanks(SKILL_ICONS_PER_HERO, name + "Skill"));
            return icons;
        }

        private static Sprite Blank(string name)
        {
            return new Sprite { name = name };
        }

        private static Sprite[] Blanks(int count, string name)
        {
            return Enumerable.Range(0, count).Select(i => Blank(name + i)).ToArray();
        }
    }
}
