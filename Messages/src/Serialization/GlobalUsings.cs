// В файлах части рядом стоят using System.Runtime.Serialization и using Velvotra.Serialization:
// имя ISerializable в них означает интерфейс Velvotra.Serialization.
global using ISerializable = Velvotra.Serialization.ISerializable;
