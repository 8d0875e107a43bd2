/*
 * Holds a cribbage round's cards and pegging rules, with each card an int from 0 to 51 whose value
 * / 4 is the rank (0 ace to 12 king) and value % 4 the suit (0 clubs, 1 diamonds, 2 spades, 3
 * hearts), the same scheme faceImages and IntToVal use. A round runs Shuffle and Deal, then
 * MyDiscard and OpponentDiscard (which reads the two crib cards MyDiscard added), then a cut.
 * Pegging goes through PlayCard, PlayGo and PlayOpponentCard, and Score5 counts the hands
 * afterwards. During pegging, cards move from MyPlayCards and OpponentPlayCards into PlayedCards,
 * which Reset31 empties after a 31 or a scored go, while AllPlayedCards keeps every card of the
 * round. Scores, messages, sounds and the GameState flags this class adds and removes all live on
 * the owner.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Drawing;

using CribbageLibrary;

namespace Cribbage2D
{
    public class Deck
    {
        /// <summary>
        /// Marks a free slot in Shuffle and a cutCard that has not been set.
        /// </summary>
        private const int EMPTY = -1;
        private const int NOT_EMPTY = 1;

        /// <summary>
        /// Game object holding GameState, both scores, messaging and the form; every pegging method
        /// calls into it.
        /// </summary>
        private GameFlowClass owner;
        /// <summary>
        /// Static, so every Deck shares one set of 52 images indexed by card value, and each
        /// constructor call reloads all of them.
        /// </summary>
        public static Bitmap[] faceImages = new Bitmap[52];

        /// <summary>
        /// Cards not yet dealt, with the top at index 0; Deal takes from the front and the cut
        /// reads from what remains.
        /// </summary>
        public ArrayList DeckStack = new ArrayList();
        /// <summary>
        /// Human hand: six cards after Deal, the four kept after MyDiscard.
        /// </summary>
        public ArrayList MyCards = new ArrayList();
        public ArrayList OpponentCards = new ArrayList();
        /// <summary>
        /// Crib; MyDiscard must add its two cards before OpponentDiscard runs, since the opponent's
        /// scoring reads CribCards[0] and [1].
        /// </summary>
        public ArrayList CribCards = new ArrayList();
        /// <summary>
        /// Copy of the kept hand that pegging removes cards from, so MyCards stays whole for
        /// counting.
        /// </summary>
        public ArrayList MyPlayCards = new ArrayList();
        public ArrayList OpponentPlayCards = new ArrayList();
        /// <summary>
        /// Cards of the current count toward 31, oldest first; CalculatePointTotal sums it and
        /// Reset31 clears it.
        /// </summary>
        public ArrayList PlayedCards = new ArrayList();
        /// <summary>
        /// Every card pegged this round; only Reset clears it, so ScoreForPlayingCard can spot the
        /// last card from its count.
        /// </summary>
        public ArrayList AllPlayedCards = new ArrayList();
        /// <summary>
        /// Stays EMPTY until a cut; Score5 and IsCutCardNobs read it.
        /// </summary>
        public int cutCard = EMPTY;


        public Deck(GameFlowClass gameFlowClass)
        {
            this.owner = gameFlowClass;
            // Paths are relative to the working directory and a missing file makes the Bitmap
            // constructor throw; within each rank the order is clubs, diamonds, spades, hearts,
            // matching value % 4.
            faceImages[0] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "1c.png");
            faceImages[1] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "1d.png");
            faceImages[2] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "1s.png");
            faceImages[3] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "1h.png");
            faceImages[4] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "2c.png");
            faceImages[5] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "2d.png");
            faceImages[6] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "2s.png");
            faceImages[7] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "2h.png");
            faceImages[8] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "3c.png");
            faceImages[9] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "3d.png");
            faceImages[10] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "3s.png");
            faceImages[11] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "3h.png");
            faceImages[12] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "4c.png");
            faceImages[13] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "4d.png");
            faceImages[14] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "4s.png");
            faceImages[15] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "4h.png");
            faceImages[16] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "5c.png");
            faceImages[17] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "5d.png");
            faceImages[18] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "5s.png");
            faceImages[19] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "5h.png");
            faceImages[20] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "6c.png");
            faceImages[21] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "6d.png");
            faceImages[22] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "6s.png");
            faceImages[23] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "6h.png");
            faceImages[24] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "7c.png");
            faceImages[25] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "7d.png");
            faceImages[26] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "7s.png");
            faceImages[27] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "7h.png");
            faceImages[28] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "8c.png");
            faceImages[29] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "8d.png");
            faceImages[30] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "8s.png");
            faceImages[31] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "8h.png");
            faceImages[32] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "9c.png");
            faceImages[33] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "9d.png");
            faceImages[34] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "9s.png");
            faceImages[35] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "9h.png");
            faceImages[36] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "tc.png");
            faceImages[37] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "td.png");
            faceImages[38] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "ts.png");
            faceImages[39] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "th.png");
            faceImages[40] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "jc.png");
            faceImages[41] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "jd.png");
            faceImages[42] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "js.png");
            faceImages[43] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "jh.png");
            faceImages[44] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "qc.png");
            faceImages[45] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "qd.png");
            faceImages[46] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "qs.png");
            faceImages[47] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "qh.png");
            faceImages[48] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "kc.png");
            faceImages[49] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "kd.png");
            faceImages[50] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "ks.png");
            faceImages[51] = new Bitmap("cards" + System.IO.Path.DirectorySeparatorChar + "kh.png");
        }

        /// <summary>
        /// Builds a random permutation of 0 to 51 in DeckStack by rejection: an index is redrawn
        /// until its slot in allCards is still EMPTY, then it is taken and marked, so no card
        /// appears twice and the loop ends at 52 cards.
        /// </summary>
        public void Shuffle()
        {
            DeckStack.Clear();

            int[] allCards = new int[52];
            for (int i = 0; i < 52; i++)
            {
                allCards[i] = EMPTY;
            }
            // The first draw happens here, so the inner loop only redraws on collisions; the last
            // picks may redraw many times because few free slots remain.
            int cardIndex = Utility.Rnd.Next(52);

            while (DeckStack.Count < 52)
            {
                while (EMPTY != allCards[cardIndex])
                {
                    cardIndex = Utility.Rnd.Next(52);
                }
                DeckStack.Add(cardIndex);
                // Any value other than EMPTY marks the slot as taken, and no index is -1.
                allCards[cardIndex] = cardIndex;
            }
        }

        /// <summary>
        /// Deals six cards to each side alternately from the front of DeckStack, human first, which
        /// leaves 40 in the deck. Both hands are then sorted, and that ascending order carries
        /// through the discard helpers into Score4.
        /// </summary>
        public void Deal()
        {
            MyCards.Clear();
            OpponentCards.Clear();
            for (int i = 0; i < 6; i++)
            {
                MyCards.Add(DeckStack[0]);
                DeckStack.RemoveAt(0);
                OpponentCards.Add(DeckStack[0]);
                DeckStack.RemoveAt(0);
            }
            OpponentCards.Sort();
            MyCards.Sort();
        }

        /// <summary>
        /// Clears both hands, both play lists, the crib and both played lists between rounds;
        /// DeckStack and cutCard are left for Shuffle and the next cut to overwrite.
        /// </summary>
        public void Reset()
        {
            CribCards.Clear();
            MyCards.Clear();
            MyPlayCards.Clear();
            OpponentCards.Clear();
            OpponentPlayCards.Clear();
            PlayedCards.Clear();
            AllPlayedCards.Clear();
        }
        
        /// <summary>
        /// Takes the card at index in the remaining deck without removing it; an index outside
        /// DeckStack throws.
        /// </summary>
        public void MyCut(int index)
        {
            cutCard = (int)DeckStack[index];
        }
        /// <summary>
        /// Picks a random card from the remaining deck as the cut and also leaves it in DeckStack.
        /// </summary>
        public void OpponentCut()
        {
            cutCard = (int)DeckStack[Utility.Rnd.Next(DeckStack.Count)];
        }

        /// <summary>
        /// Moves two of the human's six cards into the crib, which is kept sorted, and keeps the
        /// other four in both MyCards and MyPlayCards; discardIndex1 must be below discardIndex2
        /// (see MyCardsMinusDiscard).
        /// </summary>
        public void MyDiscard(int discardIndex1, int discardIndex2)
        {
            CribCards.Add(MyCards[discardIndex1]);
            CribCards.Add(MyCards[discardIndex2]);
            CribCards.Sort();

            int[] myNewCards = MyCardsMinusDiscard(discardIndex1, discardIndex2);
            MyCards.Clear();
            MyCards.AddRange(myNewCards);
            MyPlayCards.Clear();
            MyPlayCards.AddRange(myNewCards);
        }
        /// <summary>
        /// Fills the opponent's hand and play list with four zero values and adds two zeros to the
        /// crib, leaving the same counts a normal discard would.
        /// </summary>
        public void MpOpponentDiscard()
        {
            int[] empty = new int[4];
            OpponentCards.Clear();
            OpponentCards.AddRange(empty);
            OpponentPlayCards.Clear();
            OpponentPlayCards.AddRange(empty);
            CribCards.Add(0);
            CribCards.Add(0);
        }
        /// <summary>
        /// Tries all 15 pairs (i &lt; j) of the opponent's six cards, scoring the four kept cards
        /// with Score4 and the crib as the two cards already there plus the pair. When humanCrib is
        /// true the crib points go to the human and are subtracted; otherwise they are added. Only
        /// a strictly higher score replaces the best, so ties keep the earliest pair, and if no
        /// pair scores above zero, cards 0 and 1 are discarded.
        /// </summary>
        public void OpponentDiscard(bool humanCrib)
        {
            int discardIndex1 = 0;
            int discardIndex2 = 1;
            int maxScore = 0;

            for (int i = 0; i < 5; i++)
            {
                for (int j = i + 1; j < 6; j++)
                {
                    int score;
                    if (humanCrib)
                    {
                        // Example: a kept hand worth 4 and a crib worth 2 give 2 here, or 6 in the
                        // branch below when the opponent owns the crib.
                        score = Score4(OpponentCardsMinusDiscard(i, j)) - Score4(CribCardsPlusDiscard(i, j));
                    }
                    else
                    {
                        score = Score4(OpponentCardsMinusDiscard(i, j)) + Score4(CribCardsPlusDiscard(i, j));
                    }
                    if (score > maxScore)
                    {
                        maxScore = score;
                        discardIndex1 = i;
                        discardIndex2 = j;
                    }
                }
            }
            // Both indices refer to the sorted six-card hand, and every read of OpponentCards here
            // comes before the Clear below.
            CribCards.Add(OpponentCards[discardIndex1]);
            CribCards.Add(OpponentCards[discardIndex2]);
            CribCards.Sort();

            int[] opponentNewCards = OpponentCardsMinusDiscard(discardIndex1, discardIndex2);
            OpponentCards.Clear();
            OpponentCards.AddRange(opponentNewCards);
            OpponentPlayCards.Clear();
            OpponentPlayCards.AddRange(opponentNewCards);
        }

        /// <summary>
        /// Plays without a claimed peg amount by passing -1 as pegging.
        /// </summary>
        public bool PlayCard(int index)
        {
            return PlayCard(index, -1);
        }
        /// <summary>
        /// Plays the human's card at index in MyPlayCards. It returns false with nothing changed if
        /// the card would take the count past 31; otherwise the card moves into PlayedCards and
        /// AllPlayedCards. Online, the card (and in self-score mode the claimed pegging) is sent
        /// and no score is added here. Offline, AutoScore pegs the computed points; otherwise
        /// AllowPegMax gets the computed score and its text, and the claimed pegging goes through
        /// AddToMyScore.
        /// </summary>
        public bool PlayCard(int index, int pegging)
        {
            int cardToPlay = (int)MyPlayCards[index];
            int currentTotal = CalculatePointTotal();

            // Example: PlayedCards holding a 7 and a king total 17, and playing a 5 (values 16 to
            // 19) makes 22.
            currentTotal += CountValue(cardToPlay);
            if (currentTotal > 31)
            {
                return false;
            }
            owner.GameState.Remove(GameStates.PlayACard);
            string scoreString = "";
            ArrayList cardsInPlay = new ArrayList();
            // Collects the current sequence newest first, the order ScoreForPlayingCard expects,
            // and stops at the first value already collected.
            for (int i = PlayedCards.Count - 1; i >= 0; --i)
            {
                if (cardsInPlay.Contains(PlayedCards[i]))
                    break;
                cardsInPlay.Add(PlayedCards[i]);
            }
            // Scored before the card joins the lists, so the sequence excludes it and
            // AllPlayedCards.Count counts only the earlier plays.
            int myScore = ScoreForPlayingCard(cardToPlay, cardsInPlay, ref scoreString);
            MyPlayCards.RemoveAt(index);
            PlayedCards.Add(cardToPlay);
            AllPlayedCards.Add(cardToPlay);
            if (owner.AmPlayingOnline)
            {
                if (owner.AutoScore)
                {
                    owner.SendMessage(Messages.MP_PlayingCard, cardToPlay.ToString());
                }
                else
                {
                    owner.SendMessage(Messages.MP_PlayingCardSelfScore, cardToPlay + "\t" + pegging);
                }
                owner.RenderGraphics();
                return true;
            }
            // Stays true under AutoScore; in manual mode AddToMyScore reports whether the claimed
            // peg was taken, and a refused claim suppresses the score text.
            bool pegScoreWasAccepted = true;
            if (owner.AutoScore)
            {
                owner.AddToMyScore(myScore);
            }
            else
            {
                owner.AllowPegMax(myScore, scoreString);
                pegScoreWasAccepted = owner.AddToMyScore(pegging);
            }
            if (scoreString.Length > 0)
            {
                if (pegScoreWasAccepted)
                {
                    owner.form1.AddTextLeft("me> " + scoreString);
                }
            }

            // Recomputed once the card is in PlayedCards. At exactly 31 Reset31 starts a new
            // count, and because 31 fails the test below, no running total is printed.
            currentTotal = CalculatePointTotal();
            if (currentTotal == 31)
            {
                Reset31();
            }
            // With both play lists empty, pegging is over and the hands are counted next.
            if ((MyPlayCards.Count == 0) && (OpponentPlayCards.Count == 0))
            {
                owner.GameState.Add(GameStates.CountingHands);
            } 
            else if ((currentTotal > 0) && (currentTotal < 31))
            {
                owner.form1.AddTextLeft("me> " + currentTotal);
            }
            return true;
        }

        /// <summary>
        /// Human says go. It returns false while any card in MyPlayCards still fits within 31, and
        /// online it only sends the go. Offline, if the computer had already said go, the human
        /// pegs 1 and the count restarts; otherwise MyGoCalled is set. In both offline cases the
        /// computer plays next.
        /// </summary>
        public bool PlayGo()
        {
            int currentTotal = CalculatePointTotal();
            foreach (int cardIndex in MyPlayCards)
            {
                if ((currentTotal + CountValue(cardIndex)) <= 31)
                {
                    return false;
                }
            }
            owner.GameState.Remove(GameStates.PlayACard);
            if (owner.AmPlayingOnline)
            {
                owner.SendMessage(Messages.MP_PlayingGo);
                return true;
            }
            // The computer said go earlier and the human now cannot play either, so the human, who
            // played last, takes the go point.
            if (owner.GameState.Contains(GameStates.OpponentGoCalled))
            {
                owner.AllowPegMax(1, "go(1)");
                owner.AddToMyScore(1);
                if (owner.AmPlayingOnline)
                {
                    string chat = owner.form1.formOptions.MyFont + "\t" + owner.form1.formOptions.MyColor + "\t" + owner.MyUsername + "> my go(1)";
                    owner.form1.AddFormattedTextLeft(owner.form1.formOptions.Username + "> my go(1)",
                                       owner.form1.formOptions.MyFontName,
                                       owner.form1.formOptions.MyFontSize,
                                       owner.form1.formOptions.MyFontStyle,
                                       owner.form1.formOptions.MyFontColor);
                    owner.SendMessage(Messages.GameChat, chat);
                } else {
                    owner.form1.AddTextLeft("me> my go(1)");
                }
                Reset31();
            } else {
                // Left set so that PlayOpponentCard gives the computer the go point if it cannot
                // play either.
                owner.GameState.Add(GameStates.MyGoCalled);
            }
            PlayOpponentCard();
            return true;
        }

        /// <summary>
        /// Computer's pegging turn. Cards that keep the count at 31 or less are eligible. With
        /// none, it takes the go point if the human already said go, or else says go and hands the
        /// turn back. With exactly one, that card is played. Otherwise each card is rated by
        /// ComputeLookAheads and one of the top-rated cards is picked at random.
        /// </summary>
        public void PlayOpponentCard()
        {
            int currentTotal = CalculatePointTotal();

            ArrayList eligibleCards = new ArrayList();
            foreach (int cardIndex in OpponentPlayCards)
            {
                if ((currentTotal + CountValue(cardIndex)) <= 31)
                {
                    eligibleCards.Add(cardIndex);
                }
            }
            if (eligibleCards.Count == 0)
            {
                if (owner.GameState.Contains(GameStates.MyGoCalled))
                {
                    owner.AddToOpponentScore(1);
                    Reset31();
                    owner.form1.formOptions.PlaySound(SoundType.PlayACard);
                    owner.GameState.Add(GameStates.PlayACard);
                    owner.form1.AddTextLeft("computer> my Go(1)");
                }
                else
                {
                    owner.form1.formOptions.PlaySound(SoundType.OpponentCallsGo);
                    owner.GameState.Add(GameStates.OpponentGoCalled);
                    owner.GameState.Add(GameStates.PlayACard);
                    owner.form1.AddTextLeft("computer> Go");
                }
                return;
            }
            if (eligibleCards.Count == 1)
            {
                FinalizePlayOpponentCard(eligibleCards[0]);
                return;
            }
            // Starts low so the first rating replaces it.
            int maxLookAhead = -99;

            int[] lookAheadScores = new int[eligibleCards.Count];
            for (int i = 0; i < eligibleCards.Count; i++)
            {
                int lookAhead = ComputeLookAheads((int)eligibleCards[i], eligibleCards);
                lookAheadScores[i] = lookAhead;
                if (lookAhead > maxLookAhead)
                {
                    maxLookAhead = lookAhead;
                }
            }
            // Walks backward so RemoveAt does not shift entries still to be checked, keeping
            // eligibleCards aligned with lookAheadScores; only cards rated at the maximum remain.
            for (int i = eligibleCards.Count - 1; i >= 0; --i)
            {
                if (lookAheadScores[i] != maxLookAhead)
                {
                    eligibleCards.RemoveAt(i);
                }
            }
            // Refills with every playable card if the filter left none.
            if (eligibleCards.Count == 0)
            {
                foreach (int cardIndex in OpponentPlayCards)
                {
                    if ((currentTotal + CountValue(cardIndex)) <= 31)
                    {
                        eligibleCards.Add(cardIndex);
                    }
                }
            }
            // A random pick among equally rated cards varies the computer's play.
            int randomCard = Utility.Rnd.Next(eligibleCards.Count);
            FinalizePlayOpponentCard(eligibleCards[randomCard]);
        }

        /// <summary>
        /// Scores the computer's card against the current sequence (collected newest first, as in
        /// PlayCard), pegs the points, then moves the card from OpponentPlayCards into PlayedCards
        /// and AllPlayedCards. A 31 restarts the count. With both hands empty, counting begins;
        /// otherwise PlayACard is set for the human, and if the human has no cards left MyGoCalled
        /// is set as well.
        /// </summary>
        private void FinalizePlayOpponentCard(object cardToPlay)
        {
            ArrayList cardsInPlay = new ArrayList();
            for (int i = PlayedCards.Count - 1; i >= 0; --i)
            {
                if (cardsInPlay.Contains(PlayedCards[i]))
                    break;
                cardsInPlay.Add(PlayedCards[i]);
            }
            string amount = "";
            owner.AddToOpponentScore(ScoreForPlayingCard((int)cardToPlay, cardsInPlay, ref amount));
            OpponentPlayCards.Remove(cardToPlay);
            PlayedCards.Add(cardToPlay);
            AllPlayedCards.Add(cardToPlay);

            int currentTotal = CalculatePointTotal();
            if (currentTotal == 31)
            {
                Reset31();
            }
            if ((MyPlayCards.Count == 0) && (OpponentPlayCards.Count == 0))
            {
                owner.GameState.Add(GameStates.CountingHands);
            }
            else
            {
                if (MyPlayCards.Count == 0)
                {
                    owner.GameState.Add(GameStates.MyGoCalled);
                }

                owner.form1.formOptions.PlaySound(SoundType.PlayACard);
                owner.GameState.Add(GameStates.PlayACard);
            }
            // After a 31 the total would read 0, so only the score text is shown; otherwise the
            // running total comes first, for example "computer> 15 15(2)".
            if (currentTotal == 31)
            {
                owner.form1.AddTextLeft("computer> " + amount);
            }
            else
            {
                owner.form1.AddTextLeft("computer> " + CalculatePointTotal() + " " + amount);
            }
        }

        /// <summary>
        /// Starts a new count by emptying the current sequence and clearing both go flags;
        /// AllPlayedCards is left intact.
        /// </summary>
        public void Reset31()
        {
            if(PlayedCards.Count > 0)
            {
            PlayedCards.Clear();
            }
            owner.GameState.Remove(GameStates.MyGoCalled);
            owner.GameState.Remove(GameStates.OpponentGoCalled);
        }

        /// <summary>
        /// Points for adding card to the sequence in playedCardsToConsider, which must be newest
        /// first and must not include card; a description is appended to outString. It scores 2 for
        /// 15 or 31, 1 for the last card, pairs with the cards just before it, and the longest run
        /// the card forms with the most recent cards.
        /// </summary>
        private int ScoreForPlayingCard(int card, ArrayList playedCardsToConsider, ref string outString)
        {
            int totalScore = 0;
            // Sequence total including card; for example, a 7 onto a 5 and a 3 makes 15, worth 2.
            int currentTotal = CountValue(card);
            foreach (int cardPlayed in playedCardsToConsider)
            {
                currentTotal += CountValue(cardPlayed);
            }

            if (currentTotal == 15)
            {
                totalScore += 2;
                outString += "15(2)";
            }
            if (currentTotal == 31)
            {
                totalScore += 2;
                outString += "31(2)";
            }

            // Seven cards played before this one make it the eighth and last; a 31 already earned
            // its 2, so it gets no extra point.
            if (AllPlayedCards.Count == 7 && currentTotal != 31)
            {
                totalScore++;
                outString += " last card(1)";
            }
            // Counts matching ranks back from the newest card until one differs; pairs then score
            // n² − n, so 2 cards give 2, three give 6 and four give 12.
            int cardsInARow = 1;
            int rank = card / 4;

            for (int i = 0; i < playedCardsToConsider.Count; i++)
            {
                if (((int)playedCardsToConsider[i] / 4) == rank)
                {
                    ++cardsInARow;
                }
                else
                {
                    break;
                }
            }
            if (cardsInARow > 1)
            {
                totalScore += cardsInARow * cardsInARow - cardsInARow;
                outString += " pairs(" + (cardsInARow * cardsInARow - cardsInARow) + ")";
            }
            // A single earlier card cannot form a run of three, so only 15, 31, last card and
            // pairs can count.
            if (playedCardsToConsider.Count == 1)
            {
                return totalScore;
            }
            ArrayList cardRanks = new ArrayList();
            int numberOfCardsInRun = 0;
            bool runIsInvalidated = false;
            // For each length, takes the card's rank plus the outerLoop most recent ranks. A
            // repeated rank ends the whole search by pushing both loop counters past their bounds;
            // otherwise a consecutive set records its size. The smallest set holds three ranks,
            // and longer sets overwrite shorter ones. Example: a 4 onto 5, 3, 9 first finds {4, 5,
            // 3}, a run of 3; {4, 5, 3, 9} is not consecutive, so 3 stands.
            for (int outerLoop = 2; outerLoop <= playedCardsToConsider.Count; ++outerLoop)
            {
                cardRanks.Clear();
                cardRanks.Add(rank);
                for (int innerLoop = 0; innerLoop < outerLoop; innerLoop++)
                {
                    int rank2 = ((int)playedCardsToConsider[innerLoop] / 4);
                    if (cardRanks.Contains(rank2))
                    {
                        outerLoop = playedCardsToConsider.Count + 1;
                        innerLoop = outerLoop;
                        runIsInvalidated = true;
                    }
                    else
                    {
                        cardRanks.Add(rank2);
                    }
                }
                if (!runIsInvalidated && allInARow(cardRanks))
                {
                    numberOfCardsInRun = cardRanks.Count;
                }
            }
            totalScore += numberOfCardsInRun;
            if (numberOfCardsInRun > 2)
            {
                outString += " run(" + numberOfCardsInRun + ")";
            }
            return totalScore;
        }

        /// <summary>
        /// Rates the computer playing eligibleCard by a four-step exchange: its own points, minus
        /// the human's best reply from MyPlayCards, plus the computer's best counter from its other
        /// eligible cards, minus the human's best next play. Each reply is the highest-scoring card
        /// that still fits under 32. The exchange stops early when a side has no fitting card, or
        /// when the human's best first reply scores 0.
        /// </summary>
        private int ComputeLookAheads(int eligibleCard, ArrayList allEligibleCards)
        {
            int currentTotal = CalculatePointTotal();
            int myScore = 0;
            string outString = "";

            ArrayList cardsInPlay = new ArrayList();
            // Same newest-first scan as in PlayCard, ended by setting i to -1 instead of breaking.
            for (int i = PlayedCards.Count - 1; i >= 0; --i)
            {
                if (cardsInPlay.Contains(PlayedCards[i]))
                    i = -1;
                else
                    cardsInPlay.Add(PlayedCards[i]);
            }

            myScore += ScoreForPlayingCard(eligibleCard, cardsInPlay, ref outString);
            currentTotal += CountValue(eligibleCard);
            // Inserting at 0 keeps the simulated sequence newest first for the next
            // ScoreForPlayingCard call.
            cardsInPlay.Insert(0, eligibleCard);

            ArrayList eligibleCardsForMe = new ArrayList();
            foreach (int cardIndex in MyPlayCards)
            {
                // Under 32 means the same as at most 31.
                if (CountValue(cardIndex) + currentTotal < 32)
                {
                    eligibleCardsForMe.Add(cardIndex);
                }
            }
            if (eligibleCardsForMe.Count == 0)
            {
                return myScore;
            }
            //Figure out my best play in response:
            int bestCard = 0;
            int score = 0;
            int maxScore = 0;
            foreach (int cardIndex in eligibleCardsForMe)
            {
                // outString gathers text from every trial call; only the returned scores are used.
                score = ScoreForPlayingCard(cardIndex, cardsInPlay, ref outString);
                if (score > maxScore)
                {
                    maxScore = score;
                    bestCard = cardIndex;
                }
            }
            if (maxScore == 0)
            {
                return myScore;
            }

            myScore -= maxScore;
            currentTotal += CountValue(bestCard);
            cardsInPlay.Insert(0, bestCard);
            // The human's chosen reply is removed, so the last step picks from the cards they
            // would still hold.
            eligibleCardsForMe.Remove(bestCard);

            //Figure out my opponents best response to my best play:
            ArrayList eligibleCardsForMyOpponent = new ArrayList();
            // allEligibleCards was filtered against the earlier total, so it is checked again
            // against the new one, and the card being rated is then removed as already played.
            foreach (int cardIndex in allEligibleCards)
            {
                if (CountValue(cardIndex) + currentTotal < 32)
                {
                    eligibleCardsForMyOpponent.Add(cardIndex);
                }
            }
            eligibleCardsForMyOpponent.Remove(eligibleCard);
            if (eligibleCardsForMyOpponent.Count == 0)
            {
                return myScore;
            }

            bestCard = 0;
            score = 0;
            maxScore = 0;
            foreach (int cardIndex in eligibleCardsForMyOpponent)
            {
                score = ScoreForPlayingCard(cardIndex, cardsInPlay, ref outString);
                if (score > maxScore)
                {
                    maxScore = score;
                    bestCard = cardIndex;
                }
            }
            myScore += maxScore;
            currentTotal += CountValue(bestCard);
            cardsInPlay.Insert(0, bestCard);
            //Finally...

            //Figure out TOTAL score the opponent can make with
            for (int i = eligibleCardsForMe.Count - 1; i >= 0; --i)
            {
                // Drops human cards that no longer fit after both replies; walking backward keeps
                // the unchecked indices in place.
                if ((CountValue((int)eligibleCardsForMe[i]) + currentTotal) > 31)
                {
                    eligibleCardsForMe.RemoveAt(i);
                }
            }
            if (eligibleCardsForMe.Count == 0)
            {
                return myScore;
            }
            bestCard = 0;
            score = 0;
            maxScore = 0;
            foreach (int cardIndex in eligibleCardsForMe)
            {
                score = ScoreForPlayingCard(cardIndex, cardsInPlay, ref outString);
                if (score > maxScore)
                {
                    maxScore = score;
                    bestCard = cardIndex;
                }
            }
            myScore -= maxScore;
            return myScore;
        }

        /// <summary>
        /// Pegging value is rank + 1, capped at 10: value 0 (ace) gives 1, 20 (six) gives 6, and 44
        /// (queen, rank 11) gives 10.
        /// </summary>
        private int CountValue(int cardIndex)
        {
            int returnValue = (cardIndex / 4) + 1;
            if (returnValue > 9)
            {
                returnValue = 10;
            }
            return returnValue;
        }
        
        /// <summary>
        /// Sum of the current sequence, which is 0 right after Reset31.
        /// </summary>
        public int CalculatePointTotal()
        {
            int totalPoints = 0;
            foreach (int cardIndex in PlayedCards)
            {
                totalPoints += CountValue(cardIndex);
            }
            return totalPoints;
        }

        /// <summary>
        /// Rank 10 is the jack; an unset cut of -1 divides to 0 and returns false.
        /// </summary>
        public bool IsCutCardNobs()
        {
            if ((cutCard / 4) == 10)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorts the ranks in place; with distinct ranks, max − count + 1 equals min exactly when
        /// they form an unbroken span. Example: [2, 3, 4] gives 4 − 3 + 1 = 2. Callers must pass
        /// distinct ranks, as ScoreForPlayingCard does, and at least one.
        /// </summary>
        private bool allInARow(ArrayList cardRanks)
        {
            cardRanks.Sort();
            int minimum = (int)cardRanks[0];
            int maximum = (int)cardRanks[cardRanks.Count - 1];

            if ((maximum - cardRanks.Count + 1) == minimum)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// CribCards must already hold at least two cards. The four come back in ascending order, as
        /// Score4 needs.
        /// </summary>
        private int[] CribCardsPlusDiscard(int index1, int index2)
        {
            int[] cribPlusDiscard = new int[4];
            cribPlusDiscard[0] = (int)CribCards[0];
            cribPlusDiscard[1] = (int)CribCards[1];
            cribPlusDiscard[2] = (int)OpponentCards[index1];
            cribPlusDiscard[3] = (int)OpponentCards[index2];
            Array.Sort(cribPlusDiscard);
            return cribPlusDiscard;
        }

        /// <summary>
        /// Copies the opponent's six cards and drops the two at the given indices. The higher index
        /// goes first so the lower one still points at the same card, which means index1 must be
        /// below index2. Sorted input gives sorted output, as Score4 needs.
        /// </summary>
        private int[] OpponentCardsMinusDiscard(int index1, int index2)
        {
            ArrayList minusDiscard = new ArrayList();
            foreach (int cardIndex in OpponentCards)
            {
                minusDiscard.Add(cardIndex);
            }
            minusDiscard.RemoveAt(index2);
            minusDiscard.RemoveAt(index1);

            int[] minusDiscardIntArray = new int[4];
            for (int i = 0; i < 4; i++)
            {
                minusDiscardIntArray[i] = (int)minusDiscard[i];
            }
            return minusDiscardIntArray;
        }

        /// <summary>
        /// Same as OpponentCardsMinusDiscard, applied to MyCards; MyDiscard calls it with the
        /// human's chosen indices.
        /// </summary>
        public int[] MyCardsMinusDiscard(int index1, int index2)
        {
            ArrayList minusDiscard = new ArrayList();
            foreach (int cardIndex in MyCards)
            {
                minusDiscard.Add(cardIndex);
            }
            minusDiscard.RemoveAt(index2);
            minusDiscard.RemoveAt(index1);

            int[] minusDiscardIntArray = new int[4];
            for (int i = 0; i < 4; i++)
            {
                minusDiscardIntArray[i] = (int)minusDiscard[i];
            }
            return minusDiscardIntArray;
        }

        /// <summary>
        /// Scores four cards without a cut: pairs, runs and fifteens, with no flush or nobs. The
        /// input must be sorted ascending by value, and so by rank, for the run check to work.
        /// </summary>
        public int Score4(int[] cardValues)
        {
            int score = 0;
            int[] cardRanks = new int[4];
            int[] cardSuits = new int[4];
            for (int i = 0; i < 4; i++)
            {
                cardRanks[i] = cardValues[i] / 4;
                cardSuits[i] = cardValues[i] % 4;
            }
                
            // Each pair of equal ranks adds 2, so three of a kind makes three pairs and 6 points.
            for (int i = 0; i < 3; i++)
            {
                for (int j = i + 1; j < 4; j++)
                {
                    if (cardRanks[i] == cardRanks[j])
                    {
                        score += 2;
                    }
                }
            }
            // Walks the sorted ranks. A repeat of the run's last rank raises the multiplier
            // numberOfCardsInRun, the next rank up extends totalNumberOfCards, and anything else
            // restarts the span. A span of three or more scores its length times the multiplier.
            // Example: ranks 2, 3, 4, 4 give a span of 3 and a multiplier of 2, scoring 6.
            int numberOfCardsInRun = 1;
            int totalNumberOfCards = 1;
            int nextCard = cardRanks[0] + 1;
            for (int i = 1; i < 4; i++)
            {
                if (cardRanks[i] == (nextCard - 1))
                {
                    numberOfCardsInRun += 1;
                }
                else if (cardRanks[i] == nextCard)
                {
                    totalNumberOfCards += 1;
                    nextCard += 1;
                }
                else
                {
                    totalNumberOfCards = 1;
                    nextCard = cardRanks[i] + 1;
                }
            }
            if (totalNumberOfCards > 2)
            {
                score += totalNumberOfCards * numberOfCardsInRun;
            }
            // Turns ranks into pegging values: ranks above 8 become 10 and the rest gain 1, so a
            // nine (rank 8) counts 9. The run check must run before this, because it overwrites
            // cardRanks.
            for (int i = 0; i < 4; i++)
            {
                if (cardRanks[i] > 8)
                {
                    cardRanks[i] = 10;
                }
                if (cardRanks[i] < 9)
                {
                    cardRanks[i] = cardRanks[i] + 1;
                }
            }
            int total = 0;
            for (int i = 0; i < 4; i++)
            {
                total += cardRanks[i];
            }
            // Fifteens are checked over all four cards, then each three (skipping one card in
            // turn), then each pair, 2 points each. Example: values 5, 5, 5, 10 give one three
            // (skipping the 10) and three pairs, 8 points.
            if (total == 15)
            {
                score += 2;
            }
            for (int skipped = 0; skipped < 4; skipped++)
            {
                total = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (i != skipped)
                    {
                        total += cardRanks[i];
                    }
                }
                if (total == 15)
                {
                    score += 2;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = i + 1; j < 4; j++)
                {
                    total = cardRanks[i] + cardRanks[j];
                    if (total == 15)
                    {
                        score += 2;
                    }
                }
            }
            return score;
        }

        /// <summary>
        /// Scores a four-card hand or crib in cardsIn together with the cut: flush, fifteens, runs,
        /// pairs and nobs. The breakdown goes into outString and ends in " = " plus the total.
        /// After the flush, numberOfCardsOfSameSuit is reused as the tally for each scoring kind.
        /// </summary>
        public int Score5(ArrayList cardsIn, bool isCrib, ref string outString)
        {
            outString = "";
            int score = 0;
            bool allSameSuit = true;
            ArrayList cardsOut = new ArrayList();
            int suitToCompare = (int)cardsIn[0] % 4;
            int numberOfCardsOfSameSuit = 0;

            // Nobs is a jack in the hand that shares the cut card's suit.
            bool nobs = false;
            int cutSuit = cutCard % 4;
            foreach (int card in cardsIn)
            {
                if ((card / 4) == 10)
                {
                    if (cutSuit == (card % 4))
                    {
                        nobs = true;
                    }
                }
            }

            foreach (int card in cardsIn)
            {
                cardsOut.Add(card);
                if ((card % 4) != suitToCompare)
                {
                    allSameSuit = false;
                }
                else
                {
                    numberOfCardsOfSameSuit++;
                }
            }
            cardsOut.Add(cutCard);

            cardsOut.Sort();
            // The cut adds to the flush count only when it matches the hand's suit.
            if ((cutCard % 4) == suitToCompare)
            {
                numberOfCardsOfSameSuit++;
            }
            // A hand flush needs all four hand cards suited and scores 4, or 5 with a matching
            // cut; a crib scores only when all five match.
            if (allSameSuit)
            {
                if (isCrib)
                {
                    if (numberOfCardsOfSameSuit == 5)
                    {
                        outString = "flush(5)";
                        score = 5;
                    }
                }
                else
                {
                    outString = "flush(" + numberOfCardsOfSameSuit + ")";
                    score += numberOfCardsOfSameSuit;
                }
            }
            int[] countValues = new int[5];
            int[] cardSuits = new int[5];
            for (int i = 0; i < 5; i++)
            {
                countValues[i] = CountValue((int)cardsOut[i]);
                cardSuits[i] = (int)cardsOut[i] % 4;
            }
            numberOfCardsOfSameSuit = 0;

            // The nested indices list every 2-, 3-, 4- and 5-card subset of the five cards once,
            // each checked at the depth where its sum is complete, and each 15 adds 2; with five
            // cards the innermost check runs only for indices 0 through 4.
            for (int index1 = 0; index1 < 4; index1++)
            {
                for (int index2 = index1 + 1; index2 < 5; index2++)
                {
                    for (int index3 = index2 + 1; index3 < 5; index3++)
                    {
                        for (int index4 = index3 + 1; index4 < 5; index4++)
                        {
                            for (int index5 = index4 + 1; index5 < 5; index5++)
                            {
                                if (((((countValues[index1] + countValues[index2]) + countValues[index3]) + countValues[index4]) + countValues[index5]) == 15)
                                {
                                    numberOfCardsOfSameSuit += 2;
                                }
                            }
                            if ((((countValues[index1] + countValues[index2]) + countValues[index3]) + countValues[index4]) == 15)
                            {
                                numberOfCardsOfSameSuit += 2;
                            }
                        }
                        if ((((countValues[index1] + countValues[index2]) + countValues[index3]) == 15))
                        {
                            numberOfCardsOfSameSuit += 2;
                        }
                    }
                    if (((countValues[index1] + countValues[index2]) == 15))
                    {
                        numberOfCardsOfSameSuit += 2;
                    }
                }
            }
            if (numberOfCardsOfSameSuit > 0)
            {
                outString = outString + " 15(" + numberOfCardsOfSameSuit + ")";
                score += numberOfCardsOfSameSuit;
            }
            // Counts cards per rank, then looks for the first stretch of three or more consecutive
            // ranks; five cards cannot hold two such stretches.
            int[] compareRanks = new int[13];
            for (int index1 = 0; index1 < 13; index1++)
            {
                compareRanks[index1] = 0;
            }
            foreach (int card in cardsOut)
            {
                compareRanks[card / 4]++;
            }
            int runSize = 0;
            int runIndex = -99;
            for (int index1 = 0; index1 < 13; index1++)
            {
                if (compareRanks[index1] > 0)
                {
                    if (runIndex < 0)
                    {
                        runIndex = index1;
                    }
                    ++runSize;
                    continue;
                }
                else
                {
                    // Stops at the first stretch long enough so that a later gap cannot reset it;
                    // a stretch reaching the king ends with the loop instead.
                    if (runSize >= 3)
                    {
                        break;
                    }
                    runSize = 0;
                    runIndex = -99;
                }
            }
            // Rank counts multiply: ranks 3, 4, 4, 5, 5 give 1 × 2 × 2 = 4 runs of three, 12
            // points.
            if (runSize > 2)
            {
                int runScore = 1;
                for (int i = runIndex; i < (runIndex + runSize); ++i)
                {
                    runScore *= compareRanks[i];
                }
                numberOfCardsOfSameSuit = runScore * runSize;
                outString = outString + " run " + runSize + "(" + numberOfCardsOfSameSuit + ")";
                score += numberOfCardsOfSameSuit;
            }
                
            numberOfCardsOfSameSuit = 0;
            for (int index1 = 0; index1 < 13; index1++)
            {
                compareRanks[index1] = 0;
            }
            for (int i = 0; i < 5; i++)
            {
                compareRanks[(int)cardsOut[i] / 4]++;
            }

            // Each rank held n times scores n² − n: a pair gives 2, three of a kind 6, four of a
            // kind 12.
            for (int index1 = 0; index1 < 13; index1++)
            {
                if (compareRanks[index1] > 1)
                {
                    numberOfCardsOfSameSuit += (compareRanks[index1] * compareRanks[index1]) - compareRanks[index1];
                }
            }
            if (numberOfCardsOfSameSuit > 0)
            {
                outString = outString + " pairs(" + numberOfCardsOfSameSuit + ")";
                score += numberOfCardsOfSameSuit;
            }
            if (nobs)
            {
                outString = outString + " nobs(1)";
                ++score;
            }
            // final score
            outString = outString + " = " + score;
            return score;
        }

        /// <summary>
        /// Builds a two-character name such as "As", "Td" or "Kh", with the rank letter or digit
        /// taken from value / 4 and the suit letter from value % 4. For example, 37 has rank 9 and
        /// suit 1, giving "Td". The builder's maximum capacity of 2 fits every value from 0 to 51.
        /// </summary>
        public string IntToVal(int intVal)
        {
            StringBuilder info = new StringBuilder(2, 2);
            int valueNumber = intVal / 4;
            if (valueNumber == 0)
            {
                info.Append("A");
            }
            if ((valueNumber > 0) && (valueNumber < 9))
            {
                info.Append((valueNumber + 1).ToString());
            }
            if (valueNumber == 9)
            {
                info.Append("T");
            }
            if (valueNumber == 10)
            {
                info.Append("J");
            }
            if (valueNumber == 11)
            {
                info.Append("Q");
            }
            if (valueNumber == 12)
            {
                info.Append("K");
            }
            int suitNumber = intVal % 4;
            switch (suitNumber)
            {
                case 0:
                    info.Append("c");
                    break;
                case 1:
                    info.Append("d");
                    break;
                case 2:
                    info.Append("s");
                    break;
                case 3:
                    info.Append("h");
                    break;
            }

            return info.ToString();
        }

        /// <summary>
        /// Writes each value as decimal text followed by a tab, so 3 and 17 give "3", tab, "17",
        /// tab; an empty list gives an empty string.
        /// </summary>
        public static string CardsToString(ArrayList cardList)
        {
            StringBuilder returnString = new StringBuilder();
            foreach (int card in cardList)
            {
                returnString.Append(card.ToString() + "\t");
            }
            return returnString.ToString();
        }
        
        /// <summary>
        /// Sets the cut directly to the given value without touching DeckStack.
        /// </summary>
        public void MP_SetCutCard(int card)
        {
            cutCard = card;
        }
    }
}
