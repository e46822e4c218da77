/*
 * Keeps the general reader supplied at construction. On Load, it asks the subclass's GetReader to
 * derive a specific reader from it and stores that reader in _specParamReader.
 */
using CalbeVo.File;
using CalbeVo.Helpers;
using System;
using System.Threading.Tasks;

namespace CalbeVo.Application.ParamParser {

    public abstract class ReaderSelector {
        protected readonly ISettingsReaderExternal _cmdReader;
        protected ISettingsReaderExternal _specParamReader;
        public ReaderSelector(ISettingsReaderExternal reader) {
            _cmdReader = reader;
        }

        public async Task Load() {
            _specParamReader = await GetReader(_cmdReader);
        }

        /// <summary>
        /// Blocks on the asynchronous Load through SyncAsyncHelper.RunSync. Instead of throwing, it
        /// always invokes the callback with this instance and either null or the exception that was
        /// caught.
        /// </summary>
        public void Load(Action<object, Exception> callback) {
            Exception ex = null;
            try {
                SyncAsyncHelper.RunSync(() => Load());
            }
            catch (Exception e) { ex = e; }
            finally {
                callback(this, ex);
            }
        }
        protected abstract Task<ISettingsReaderExternal> GetReader(ISettingsReaderExternal generalParamReader);
    }
}
