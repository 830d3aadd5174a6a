using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

// Управление общими сведениями об объекте осуществляется с помощью 
// набора атрибутов. Измените эти атрибуты, чтобы изменить общие сведения,
// связанные со сборкой.
[assembly: AssemblyTitle("Сборка платежного модуля Пример-Маркет")]
[assembly: AssemblyDescription("Сборка платежного модуля Пример-Маркет")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("ООО «Пример Финанс»")]
[assembly: AssemblyProduct("PaymentModule")]
[assembly: AssemblyCopyright("Copyright © ООО «Пример Финанс», 2011")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Параметр Version сборки включает следующие четыре значения:
//
//      Основной номер версии
//      Дополнительный номер версии 
//      Номер построения
//      Редакция
//

[assembly: AssemblyVersion("3.7.35577.0")]
[assembly: AssemblyFileVersion("3.2.0.9")]
