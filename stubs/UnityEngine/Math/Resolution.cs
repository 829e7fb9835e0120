// Stand-in for UnityEngine.Resolution (Unity engine): a screen size.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }

        public override string ToString() => width + " x " + height;
    }
}
