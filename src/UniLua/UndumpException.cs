/*
 * Exception that carries its reason in Why; the base Message is left at its default.
 */
using System;

namespace UniLua
{
    class UndumpException : Exception
    {
        public string Why;

        public UndumpException(string why)
        {
            Why = why;
        }
    }
}
