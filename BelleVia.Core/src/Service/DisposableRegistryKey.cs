using System;
using Microsoft.Win32;

namespace BelleVia.Service
{
    /// <summary>
    /// Closes a registry key when disposed, so it can be used in a using block.
    /// </summary>
    public class DisposableRegistryKey : IDisposable
    {
        private readonly RegistryKey _key;

        public DisposableRegistryKey(RegistryKey key)
        {
            _key = key;
        }

        public void Dispose()
        {
            if (_key != null)
                _key.Close();
        }
    }
}
