/*
 * Declares a delegate type nested in MainViewModel that returns a bool and takes an amount, a
 * label, a date held as an int, a mutual name, two tuple lists and a selected bank.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight;
using BeldaZo.Manager.Abstract;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using PeltaTro.EntitySV;
using PeltaTro.Noemie;
using Telerik.Windows.Controls;
using SuiviTPLib.Logging;
using SuiviTPLib.Models;
using BeldaZo.Manager.Managers.Abstract;

namespace SuiviTPLib.ViewModel
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Inside MainViewModel, a bare EventHandler refers to this delegate rather than
        /// System.EventHandler.
        /// </summary>
        public delegate bool EventHandler(int Montant, string Libelle, int DateVirement, string Mutuelle, List<System.Tuple<int,int>> patientsCyvelix, List<System.Tuple<int,string,string,int>> detailEcritures,int banqueSelectionnee);
    }
}
