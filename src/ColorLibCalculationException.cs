/*
 * Declares an application exception whose only constructor passes its message string to the base
 * class.
 */
using System;

namespace AlraLio.ColorMath
{
    public class ColorLibCalculationException : System.ApplicationException
    {
        public ColorLibCalculationException(string strMsg) : base(strMsg) { }
    }
}
