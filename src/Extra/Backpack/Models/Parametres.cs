/*
 * Per-item tuning; Stackable and StackSize drive StackContainer.Put, which defaults to stacks of
 * 10.
 */
using System;

namespace Extra.Backpack.Models
{
    [Serializable]
    public class Parametres
    {
        public bool Stackable = true;
        public int StackSize = 10;
        public float Weight = 0.1f;
        public float Reliability = 1f;
        public bool Edible = false;
        public bool Flammable = false;
    }
}
