using System;
using UnityEngine;

namespace Example
{
    public partial class TapHeroStart
    {
        // Types the game instantiates from prefabs rather than finds in the scene.
        private static bool IsPrefabType(Type t)
        {
            for (Type b = t.BaseType; b != null; b = b.BaseType)
                if (b.Name == "ModalPanel")
                    return true;
            return false;
        }

        private void WireModals()
        {
        }
    }
}
