namespace Velvotra.Starter
{
	/// <summary>
	/// Обработчик события изменения состояния скачивания файла.
	/// </summary>
	public delegate void DownloadProgressHandler(object sender, DownloadEventArgs e);
}
