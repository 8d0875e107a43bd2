/*
 * Tracks which game states are active and asks the game flow to redraw after each Add or Remove.
 * While PegError is active, Add leaves the set unchanged and only remembers the requested state.
 * RestoreNextCountingState then swaps that remembered state in for PegError. The MyDeal flag is
 * toggled by SwitchDeal and is the one state kept across Clear.
 */
using System;
using System.Collections;

namespace Cribbage2D
{
	/// <summary>
	/// Summary description for GameState.
	/// </summary>
	public class GameStateClass
	{
		private ArrayList activeStates = new ArrayList();
		private GameStates nextCountingState=GameStates.PegError;
		public GameStates NextCountingState{get{return nextCountingState;}}
		private GameStates lastCountingState=GameStates.PegError;
		public GameStates LastCountingState{get{return lastCountingState;}}
		private GameFlowClass gameFlow;

		public GameStateClass(GameFlowClass gameFlow)
		{
			this.gameFlow=gameFlow;
		}

		public void Add(GameStates gs)
		{
			if(activeStates.Contains(GameStates.PegError))//Peg error active state
			{
				nextCountingState=gs;
			}
			else //If we're not in the Peg error phase add the state
				 //If we're in the Peg error phase don't let anything happen
			{
				// Add skips a state that is already present, so Remove takes out the single copy
				// Add put in.
				if(!activeStates.Contains(gs))activeStates.Add(gs);
			}
			gameFlow.RenderGraphics();
		}
		public void Remove(GameStates gs)
		{
			// Leaving one of the four counting states records it, so LastCountingState still
			// reports it after it is gone from the set.
			if(gs==GameStates.CountingMyHand || gs==GameStates.CountingOpponentHand
				|| gs==GameStates.CountingMyCrib || gs==GameStates.CountingOpponentCrib)
					lastCountingState=gs;
			activeStates.Remove(gs);
			gameFlow.RenderGraphics();
		}
		public void RestoreNextCountingState()
		{
			activeStates.Remove(GameStates.PegError);
			activeStates.Add(nextCountingState);

		}
		public bool Contains(GameStates gs)
		{
			if(activeStates.Contains(gs))return true;
			return false;
		}
		public void Clear()
		{
			// Keeps MyDeal across the reset so whose deal it is carries into the next hand.
			bool myDeal=activeStates.Contains(GameStates.MyDeal);
			activeStates.Clear();
			if(myDeal)
				activeStates.Add(GameStates.MyDeal);
		}
		public void SwitchDeal()
		{
			if(activeStates.Contains(GameStates.MyDeal))
				activeStates.Remove(GameStates.MyDeal);
			else
				activeStates.Add(GameStates.MyDeal);
		}
		public override string ToString()
		{
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			foreach(GameStates gs in activeStates)
			{
				sb.Append(gs+" ");
			}
			return sb.ToString();
		}
	}
}
