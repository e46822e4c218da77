/*
 * Holds the logger, context and data access passed to its constructor and logs its creation; it
 * exposes no properties or commands of its own.
 */
using CalbeVo.Diagnostic;
using AssistantBiblioCCAMLib.Datas;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class ParametrageViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private readonly ILogManager _logger;
        private readonly AssistantContext.IContext _context;
        private readonly IDataAccess _dataAccess;

        public ParametrageViewModel(ILogManager logger, AssistantContext.IContext context, IDataAccess dataAccess)
        {
            _logger = logger;
            // The null-conditional call lets a null logger be passed without throwing.
            _logger?.Info("Creation du DataContext");
            _context = context;
            _dataAccess = dataAccess;
        }


    }

}
