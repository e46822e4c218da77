/*
 * Holds one DMPViewModel as a bindable context. Assigning VM goes through MVVM Light's Set, which
 * raises a change notification only when the new reference differs from the stored one, so
 * reassigning the same instance notifies nothing.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows;
using Telerik.Windows.Controls;
using Cyvelix.WebApi.Client.Services.DMP;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.Presentation;
using GalaSoft.MvvmLight.Threading;
using CommonServiceLocator;
using LordaLin.Services;
using PeltaTro.EntitiesV3;
using PeltaTro.DMP;
using Cyvelix.Presentation.Managers;
using Cyvelix.Presentation.Controls;
using LordaLin.Helpers;

namespace LordaLin.ViewModel.DMP
{
    /// <summary>
    /// Data context
    /// </summary>
    public class DMPDataContextViewModel : ViewModelBase
    {
        DMPViewModel _vm;
        public DMPViewModel VM
        {
            get => _vm;
            set => Set(() => this.VM, ref _vm, value);
        }
    }
}
