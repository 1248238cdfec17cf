/*
 * Exception type with no message or data, built by its parameterless constructor.
 */
using System;


public class NoItemInventoryException : Exception
{
	public NoItemInventoryException()
	{
	}
}
