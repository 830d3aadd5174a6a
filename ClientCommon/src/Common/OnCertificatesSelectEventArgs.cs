using System;

namespace Velvotra.Common
{
    // Данные события выбора сертификатов (см. OnCertificatesSelectEventHandler)
    public class OnCertificatesSelectEventArgs : EventArgs
    {
    }
}
