namespace Velvotra.Common
{
    // Обработчик события выбора сертификатов
    public delegate void OnCertificatesSelectEventHandler(object sender, OnCertificatesSelectEventArgs e);
}
