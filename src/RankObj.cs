/*
 * Holds a name and an integer score, marked serializable.
 */
using System;

[Serializable]
public class RankObj
{
        public string name { get; set; }
        public int score { get; set; }
        public RankObj() { }
}
