/*
 * Hands out indices 0 to count-1 in shuffled order, reshuffling each time the sequence is
 * exhausted. Current reads the present index, while Next advances and returns the new one. After a
 * reshuffle, if the new first value equals the value just returned, it is swapped with the last,
 * so a wrap never repeats a value when count exceeds 1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JaltaRen.Drink
{
    public class RandomArrayIndex
    {
        public RandomArrayIndex(int count)
        {
            CurrentIndex        = 0;
            Indices             = new List<int>(count);

            for (int i = 0; i < count; ++i)
            {
                Indices.Add(i);
            }

            Shuffle();
        }

        public int Current
        {
            get
            {
                return Indices[CurrentIndex];
            }
        }

        /// <summary>
        /// Reading this property advances the position. Example: Indices [2,0,1] at position 2
        /// (prior 1) wrap to 0 and reshuffle to [1,2,0]; because 1 equals prior it becomes [0,2,1]
        /// and 0 is returned.
        /// </summary>
        public int Next
        {
            get
            {
                var prior = Current;

                ++CurrentIndex;

                if (CurrentIndex >= Count)
                {
                    CurrentIndex = 0;
                    Shuffle();

                    if (Current == prior && Count > 1)
                    {
                        var oldValue            = Indices[0];
                        Indices[0]              = Indices[Count - 1];
                        Indices[Count - 1]      = oldValue;
                    }
                }

                return Indices[CurrentIndex];
            }
        }

        protected int Count
        {
            get
            {
                return Indices.Count;
            }
        }
        protected int CurrentIndex { get; set; }
        protected List<int> Indices { get; set; }

        protected void Shuffle()
        {
            for (int i = 0; i < Count; ++i)
            {
                // Unity's integer Random.Range excludes Count, so every position, including i
                // itself, can be chosen as the swap partner.
                var index        = Random.Range(0, Count);

                if (index != i)
                {
                    var oldValue = Indices[i];
                    Indices[i]   = Indices[index];
                    Indices[index] = oldValue;
                }
            }
        }
    }
}
