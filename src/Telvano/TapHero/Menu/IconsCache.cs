/*
 * Scene singleton that holds sprite references assigned in the inspector, for menus to look up.
 * HeroCacheIcons groups an avatar with its skill icons. RewardCacheIcons pairs a numeric ID with
 * an icon.
 */
using UnityEngine;
using Telvano.TapHero;

namespace Telvano.TapHero
{
    public class IconsCache : Singleton<IconsCache> 
    {
        public HeroCacheIcons[] Hero;
        public HeroCacheIcons PlayerBoy;
        public Sprite[] Diamonds;
        public Sprite Graduation;
        public Sprite[] Achievements;
        public Sprite[] AlliesWeapons;
        public RewardCacheIcons[] Rewards;
        public Sprite Diamond;
        public Sprite Coin;
    }

    [System.Serializable]
    public class HeroCacheIcons
    {
        public Sprite Avatar;
        public Sprite[] SkillIcon;
    }

    [System.Serializable]
    public class RewardCacheIcons
    {
        /// <summary>
        /// Key that callers match against to pick the icon.
        /// </summary>
        public int ID;
        public Sprite Icon;
    }
}
