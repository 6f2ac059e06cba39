/*
 * Holds Inspector-assigned GameObject references for enemy body parts, sorted into five body
 * layouts. EnemyPatterns is a MonoBehaviour with one array per layout, and each array element is a
 * serializable class whose fields are the part objects of one enemy pattern.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Telvano.TapHero
{
    /// <summary>
    /// A manager component for enemy patterns
    /// </summary>
    public class EnemyPatterns : MonoBehaviour
    {
        [Header("01_BOX IDLE")]
        public NoSkeleton[] NoSkeletons;

        /// <summary>
        /// The FormerlySerializedAs attribute lets Unity load values saved under the field name
        /// FlyingSkeletons into FlyingAnimals, so removing it would lose those references in scenes
        /// and prefabs saved under the old name.
        /// </summary>
        [Header("02_FLYING ANIMALS")]
        [FormerlySerializedAs("FlyingSkeletons")]
        public FlyingSkeleton[] FlyingAnimals;

        [Header("03_FLYING HUMANOID BIG BODY")]
        public FlyingHumanoidBigBody[] FlyingHumanoidBigBody;

        [Header("04_HUMANOID BIG BODY")]
        public HumanoidBigBody[] HumanoidBigBody;

        [Header("05_FLOATING")]
        public Floating[] Floatings;
    }

    /// <summary>
    /// The [Serializable] attribute on each part class lets Unity save these plain classes as
    /// elements of the arrays above and show them in the Inspector, which it would not do without
    /// it.
    /// </summary>
    [Serializable]
    public class NoSkeleton
    {
        public GameObject BodyIdle;
        public GameObject BodyDamaged;
    }

    [Serializable]
    public class FlyingSkeleton
    {
        public GameObject HeadIdle;
        public GameObject HeadDamage;
        public GameObject Paw;
        public GameObject Body;
        public GameObject Wing;
    }

    [Serializable]
    public class FlyingHumanoidBigBody
    {
        public GameObject Body;
        /// <summary>
        /// The head has separate idle and damage objects, while the other parts have one object
        /// each.
        /// </summary>
        public GameObject HeadIdle;
        public GameObject HeadDamage;
        public GameObject ArmLeft;
        public GameObject ArmRight;
        public GameObject HandLeft;
        public GameObject HandRight;
        public GameObject Legs;
        public GameObject Tail;
        public GameObject Wing;
    }

    [Serializable]
    public class HumanoidBigBody
    {
        public GameObject Body;
        public GameObject HeadIdle;
        public GameObject HeadDamage;
        public GameObject ArmLeft;
        public GameObject ArmRight;
        public GameObject HandLeft;
        public GameObject HandRight;
        public GameObject LegLeft;
        public GameObject LegRight;
        public GameObject Tail;
    }

    [Serializable]
    public class Floating
    {
        public GameObject HeadIdle;
        public GameObject HeadDamage;
        public GameObject Body;
        public GameObject LegLeftUp;
        public GameObject LegLeftMiddle;
        public GameObject LegLeftDown;
        public GameObject LegRightUp;
        public GameObject LegRightMiddle;
        public GameObject LegRightDown;
        public GameObject Tail;
        /// <summary>
        /// Each Edge field matches one of the six leg segments above, in the same left, right and
        /// up, middle, down order.
        /// </summary>
        public GameObject LegLeftUpEdge;
        public GameObject LegLeftMiddleEdge;
        public GameObject LegLeftDownEdge;
        public GameObject LegRightUpEdge;
        public GameObject LegRightMiddleEdge;
        public GameObject LegRightDownEdge;
    }
}
