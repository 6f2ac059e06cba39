using System;
using UnityEngine;

namespace Example
{
    public partial class TapHeroStart
    {
        private void WireMenus()
        {
        }
    }
}
