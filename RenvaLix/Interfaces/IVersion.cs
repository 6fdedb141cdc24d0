/*
 * Platform contract exposing a single read-only version string.
 */
using System;

namespace RenvaLix.Interfaces
{
    public interface IVersion
    {
        string Version
        {
            get;
        }
    }
}
