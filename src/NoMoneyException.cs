/*
 * Thrown by Account.RemoveMoneyFrontendOnly when the balance would go negative.
 */
using System;


public class NoMoneyException : Exception
{
	public NoMoneyException()
	{
	}
}
