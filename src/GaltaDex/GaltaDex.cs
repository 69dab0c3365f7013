/*
 * Two disposable classes each keep a raw pointer to a native callback interface from
 * Native.NativeContainer, one for progress reports and one for add-error reports, and both follow
 * the standard dispose pattern.
 */
using System;


using Native.NativeContainer;

namespace GaltaDex
{
    internal class ProgressThunk : IDisposable
    {
        /// <summary>
        /// The pointer is stored exactly as passed in, with no null check.
        /// </summary>
        private unsafe INativeProgressCallback* m_pNativeCallback;

        public unsafe ProgressThunk(INativeProgressCallback* pNativeCallback)
        {
            m_pNativeCallback = pNativeCallback;
        }

        #region Члены IDisposable

        private void DisposeHelper()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            // Dispose() passes true, so DisposeHelper runs on explicit disposal.
            if (disposing)
            {
                DisposeHelper();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // This stops a finalizer in a derived class from running cleanup a second time.
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    internal class AddErrorThunk : IDisposable
    {
        /// <summary>
        /// This pointer is also kept as given, with no null check.
        /// </summary>
        private unsafe INativeAddErrorCallback* m_pNativeCallback;

        public unsafe AddErrorThunk(INativeAddErrorCallback* pNativeCallback)
        {
            m_pNativeCallback = pNativeCallback;
        }

        #region Члены IDisposable

        private void DisposeHelper()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeHelper();
            }
        }

        public void Dispose()
        {
            // This works the same way as ProgressThunk.Dispose.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
