/*
 * Gives each server message a two-character code as a static instance, and maps received lines
 * back to messages. The private constructor stores each code with its readable name in the shared
 * dictionary, which Debugstring reads. The public constructor takes the code from the front of a
 * received line. Equality and hashing go by code alone, so that instance equals the static one
 * with the same code. StripMessageCode returns the fields that follow the code.
 */
using System.Collections.Generic;

namespace CribbageLibrary
{
    /// <summary>
    /// The messages between the game and the server. A line starts with its message's
    /// two-character code; the fields after it are separated by tabs.
    /// </summary>
    public class Messages
    {
        // Declared before the messages, so it exists when their constructors register them.
        private static Dictionary<string, string> names = new Dictionary<string, string>();

        /// <summary>
        /// Every code below is distinct; a repeated code would overwrite the earlier name and make
        /// the two instances compare equal.
        /// </summary>
        public static readonly Messages Ping                    = new Messages("PI", "Ping");
        public static readonly Messages Pong                    = new Messages("PO", "Pong");
        public static readonly Messages NameAndPassword         = new Messages("NP", "NameAndPassword");
        public static readonly Messages Version                 = new Messages("VE", "Version");
        public static readonly Messages UserAuthenticated       = new Messages("UA", "UserAuthenticated");
        public static readonly Messages UserNotAuthenticated    = new Messages("UN", "UserNotAuthenticated");
        public static readonly Messages UserValidated           = new Messages("UV", "UserValidated");
        public static readonly Messages ExpiredAccount          = new Messages("EA", "ExpiredAccount");
        public static readonly Messages ActivateDemo            = new Messages("AD", "ActivateDemo");
        public static readonly Messages ExirationDate           = new Messages("ED", "ExirationDate");
        public static readonly Messages LoungeNames             = new Messages("LN", "LoungeNames");
        public static readonly Messages LoungeCounts            = new Messages("LC", "LoungeCounts");
        public static readonly Messages EnterLounge             = new Messages("EL", "EnterLounge");
        public static readonly Messages InitialLounge           = new Messages("IL", "InitialLounge");
        public static readonly Messages PlayerAdd               = new Messages("PA", "PlayerAdd");
        public static readonly Messages PlayerRemove            = new Messages("PR", "PlayerRemove");
        public static readonly Messages PlayerPlayingStatus     = new Messages("PS", "PlayerPlayingStatus");
        public static readonly Messages LoungeChat              = new Messages("CL", "LoungeChat");
        public static readonly Messages GameChat                = new Messages("CG", "GameChat");
        public static readonly Messages ServerChat              = new Messages("CS", "ServerChat");
        public static readonly Messages MsgBox                  = new Messages("MB", "MsgBox");
        public static readonly Messages Wager                   = new Messages("WA", "Wager");
        public static readonly Messages AcceptWager             = new Messages("WY", "AcceptWager");
        public static readonly Messages DeclineWager            = new Messages("WN", "DeclineWager");
        public static readonly Messages LeaveGame               = new Messages("LG", "LeaveGame");
        public static readonly Messages LostOpponent            = new Messages("LO", "LostOpponent");
        public static readonly Messages DestroyMe               = new Messages("DM", "DestroyMe");
        public static readonly Messages MP_InitGame             = new Messages("MG", "MP_InitGame");
        public static readonly Messages MP_InitHand             = new Messages("MH", "MP_InitHand");
        public static readonly Messages MP_DealerAndCards       = new Messages("MD", "MP_DealerAndCards");
        public static readonly Messages MP_JoinCards            = new Messages("MJ", "MP_JoinCards");
        public static readonly Messages MP_JoinCounting         = new Messages("MK", "MP_JoinCounting");
        public static readonly Messages MP_Discard              = new Messages("MX", "MP_Discard");
        public static readonly Messages MP_Cut                  = new Messages("MC", "MP_Cut");
        public static readonly Messages MP_CutCard              = new Messages("MU", "MP_CutCard");
        public static readonly Messages MP_PlayACard            = new Messages("MA", "MP_PlayACard");
        public static readonly Messages MP_PlayingCard          = new Messages("MP", "MP_PlayingCard");
        public static readonly Messages MP_PlayingCardSelfScore = new Messages("MS", "MP_PlayingCardSelfScore");
        public static readonly Messages MP_PlayingGo            = new Messages("MO", "MP_PlayingGo");
        public static readonly Messages MP_Reset31              = new Messages("MR", "MP_Reset31");
        public static readonly Messages MP_Pegs                 = new Messages("ME", "MP_Pegs");
        public static readonly Messages MP_NextCountingState    = new Messages("MN", "MP_NextCountingState");
        public static readonly Messages MP_DoneCounting         = new Messages("MZ", "MP_DoneCounting");
        public static readonly Messages MP_VerifyWin            = new Messages("MV", "MP_VerifyWin");
        public static readonly Messages MP_WinVerified          = new Messages("MW", "MP_WinVerified");

        /// <summary>
        /// The only state: equality, hashing and ToString all use it.
        /// </summary>
        private string code;

        private Messages(string code, string name)
        {
            this.code = code;
            // Runs once per static instance as the class initialises, so the dictionary is filled
            // before any instance can be compared or printed.
            names[code] = name;
        }

        /// <summary>
        /// The message a received line starts with.
        /// </summary>
        public Messages(string line)
        {
            // A line of two characters or fewer is taken whole, so "PI" gives "PI" and "P" gives
            // "P", which matches no message and prints as unknown. This constructor leaves the
            // name dictionary untouched.
            code = (line.Length > 2) ? line.Substring(0, 2) : line;
        }

        /// <summary>
        /// The line without its message code.
        /// </summary>
        public static string StripMessageCode(string line)
        {
            // Drops the first two characters: "WAbob\t5" gives "bob\t5". A line of two characters
            // or fewer has no fields and gives an empty string.
            return (line.Length > 2) ? line.Substring(2) : "";
        }

        public string Debugstring()
        {
            string name;
            // Only codes registered by the static instances have names; any other, such as one
            // parsed from a bad line, is shown with its raw code.
            if (names.TryGetValue(code, out name))
            {
                return name;
            }
            return "Unknown message " + code;
        }

        public static bool operator ==(Messages a, Messages b)
        {
            // ReferenceEquals is needed because a == null here would call this operator again
            // without end. Two nulls are equal; one null is not.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return ReferenceEquals(a, b);
            }
            // String equality is ordinal and case-sensitive, so "pi" does not match Ping.
            return a.code == b.code;
        }

        public static bool operator !=(Messages a, Messages b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // A null or a non-Messages object becomes null through as, and this is never null
            // here, so the result is false.
            return this == (obj as Messages);
        }

        public override int GetHashCode()
        {
            // Hashes the same field that == compares, so equal messages hash alike and can serve
            // as dictionary or set keys.
            return code.GetHashCode();
        }

        public override string ToString()
        {
            // Concatenating a Messages into a string writes its code, so Ping gives "PI".
            return code;
        }
    }
}
