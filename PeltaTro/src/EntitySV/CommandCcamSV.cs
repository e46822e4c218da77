/*
 * Binds one EnumSRTCommand to a code and label, plus two lists of Type named GroupeIn and
 * GroupeOut.
 */
using System;
using System.Collections.Generic;
using PeltaTro.GroupeB2;

namespace PeltaTro.EntitySV
{
    public class CommandCcamSV : ICodeLibelle
    {
        public EnumSRTCommand Command { get; set; }
        public string Code { get; set; }
        public string Libelle { get; set; }
        public List<Type> GroupeIn { get; set; }
        public List<Type> GroupeOut { get; set; }
    }
}
