/*
 * Five exception types for the checkout code, each deriving from Java.Lang.Exception rather than
 * System.Exception, so they are Java throwables that carry only the message passed to the base
 * constructor.
 */
using System;
using Java.Lang;

namespace AthMovil.Checkout.Exceptions
{
	/// <summary>
	/// Catchable as Java.Lang.Exception as well as by its own type.
	/// </summary>
	public class InvalidBusinessTokenException : Java.Lang.Exception
    {
        public InvalidBusinessTokenException(string message) : base(message)
        {
        }
    }

    public class InvalidPurchaseTotalAmountException : Java.Lang.Exception
    {
        public InvalidPurchaseTotalAmountException(string message) : base(message)
        {
        }
    }

    public class NullApplicationContextException : Java.Lang.Exception
    {
        public NullApplicationContextException(string message) : base(message)
        {
        }
    }

    public class NullCartReferenceIdException : Java.Lang.Exception
    {
        public NullCartReferenceIdException(string message) : base(message)
        {
        }
    }

    public class NullPurchaseDataObjectException : Java.Lang.Exception
    {
        public NullPurchaseDataObjectException(string message) : base(message)
        {
        }
    }
}
