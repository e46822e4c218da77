/*
 * An attribute for classes that stores a line length, given to the constructor and exposed as
 * SizeLine.
 */
using System;

namespace PeltaTro.Noemie
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SizeLineRSPAttribut : Attribute
    {
        public virtual int SizeLine { get; set; }
        public SizeLineRSPAttribut(int sizeLine)
        {
            SizeLine = sizeLine;
        }
    }
}
