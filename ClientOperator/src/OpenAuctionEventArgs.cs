/*
 * Carries the candidate that a form event, such as lowering the saldo, refers to.
 */
using System;
using Velvotra.Messages.OpenAuction;

namespace Velvotra.Client.Operator
{
	public class OpenAuctionEventArgs : EventArgs
	{
		private Candidate _candidate;
		public Candidate Candidate
		{
			get { return _candidate; }
			set { _candidate = value;}
		}
	}
}
