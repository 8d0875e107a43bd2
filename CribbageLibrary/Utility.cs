using System;

namespace CribbageLibrary
{
    /// <summary>
    /// Shared helpers for the game and the server.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// One random source for shuffling, cutting and choosing the first dealer.
        /// </summary>
        public static Random Rnd = new Random();
    }
}
