using GalaSoft.MvvmLight.Command;
using Cyvelix.WebApi.Client.Services.Java;
using System.Windows;
using Telerik.Windows.Controls;
using Cyvelix.WebApi.Client.Services.DMP;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo;
using Cyvelix.Presentation.EntityViewModels;
using Cyvelix.Engine;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.Presentation;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Practices.ServiceLocation;
using LordaLin.Services;
using Cyvelix.UI;
using PeltaTro.EntitiesV3;
using LordaLin.View.DMP;
using PeltaTro.DMP;
using Cyvelix.Presentation.Managers;
using Cyvelix.Presentation.Controls;
using PeltaTro.Sesame;
using LordaLin.View;
using GalaSoft.MvvmLight.Extras;
using LordaLin.Helpers;

namespace LordaLin.ViewModel.DMP
{
    /// <summary>
    /// Data context
    /// </summary>
    public class DMPDataContextViewModel : ViewModelBase
    {
        DMPViewModel _vm;
        /// <summary>
        /// Replacing VM raises a change notification so bound views switch to the new view model.
        /// </summary>
        public DMPViewModel VM
        {
            get => _vm;
            set => Set(() => this.VM, ref _vm, value);
        }
    }
}
