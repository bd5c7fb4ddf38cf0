// Stand-in for the InControl input library: InControlException, thrown on a misuse of actions or bindings.
using System;

namespace InControl
{
	public class InControlException : Exception
	{
		public InControlException(string message) : base(message)
		{
		}
	}
}
