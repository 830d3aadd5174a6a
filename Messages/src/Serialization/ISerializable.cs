using System.IO;

namespace Velvotra.Serialization
{
    /// <summary>
    /// Объект, который сам пишет себя в поток. Для чтения у класса есть конструктор (Stream)
    /// или конструктор без параметров и метод Read(Stream).
    /// </summary>
    public interface ISerializable
    {
        void Write(Stream stream);
    }
}
