namespace Velvotra.Common
{
    // Обработчик события списка справочника
    public delegate void DirectoryListEventHandler(object sender, DirectoryListEventArgs e);
}
