using UnityEngine;

namespace MB
{
    public class TurnColorData
    {
        /// <summary>
        /// Turn number at which this colour applies.
        /// </summary>
        public int nTurn;
        public UnityEngine.Color color;
    }
}
