/*
 * Declares a class in the game namespace that has no members.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class IAnimatable {

    }
}
