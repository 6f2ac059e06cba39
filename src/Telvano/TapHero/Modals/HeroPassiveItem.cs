/*
 * Holds references to the UI elements of one hero passive-skill row and has no behavior of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class HeroPassiveItem : MonoBehaviour
    {
        public Image Image;
        public MeshText SkillName;
        public MeshText Description;
        public GameObject Locked;
        public MeshText UnLockText;
        public MeshText LevelLabel;
        public MeshText LevelValue;
    }
}
