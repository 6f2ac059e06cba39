/*
 * Builds one Hero per HeroID value on Awake. After GameController raises SaveLoadedDelegate, each
 * hero gets its saved info from HeroesModel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    public class HeroInstances : Singleton<HeroInstances>
    {
        public List<Hero> AllHeroes;

        private void Awake()
        {
            AllHeroes = new List<Hero>();
            
            foreach(HeroID heroID in Enum.GetValues(typeof(HeroID)))
            {
                var heroInstance = new Hero {HeroID = heroID};
                AllHeroes.Add(heroInstance);
            }

            GameController.SaveLoadedDelegate += InitializeHeroesInstances;
        }
        
        private void OnDestroy()
        {
            GameController.SaveLoadedDelegate -= InitializeHeroesInstances;
        }

        public void InitializeHeroesInstances()
        {
            foreach (var keyValuePair in Singleton<HeroesModel>.Instance.AllHeroInfo)
            {
                var heroInfo = keyValuePair.Value;
                // The key is cast to a list index, which holds only while HeroID values run 0 to
                // n-1 with no gaps, matching the order Awake added them.
                AllHeroes[(int) keyValuePair.Key].InitializeHero(heroInfo);
            }
        }
    }
}
