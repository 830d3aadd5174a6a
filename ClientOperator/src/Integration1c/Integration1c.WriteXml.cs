/*
 * Builds an XML exchange file from a list of x1cObj descriptions and saves it in the 1cIntegration
 * folder under the current directory. The root ФайлОбмена gets fixed header attributes. If a rules
 * file exists, its root is added next; which file is used depends on the caller's control type and
 * the config string. One Объект element per input object follows, in list order. Each object's
 * Link.Props, Elements, RecordsSet and TablePart entries become child elements through
 * createObjProperty1c, and the link block is built by createLink1c.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using Velvotra.Messages.Entities;
using Velvotra.Common;
using System.Xml.Linq;
using System.IO;

namespace Velvotra.Client.Operator.Integration1с
{
    public partial class Integration1c
    {
        public void create1cXML(List<x1cObj> mainListObj, string config, object sender)
        {
            // At this point the document holds only the root, so each Elements().Last() call below
            // addresses ФайлОбмена.
            XDocument xmlDoc = new XDocument(
                new XElement("ФайлОбмена"));
            xmlDoc.Elements().Last().SetAttributeValue("ВерсияФормата", "2.0");
            xmlDoc.Elements().Last().SetAttributeValue("ДатаВыгрузки", convertTo1cDate(DateTime.Now));
            // Both period bounds are written as the minimal DateTime value rather than a real
            // export range.
            xmlDoc.Elements().Last().SetAttributeValue("НачалоПериодаВыгрузки", "0001-01-01T00:00:00");
            xmlDoc.Elements().Last().SetAttributeValue("ОкончаниеПериодаВыгрузки", "0001-01-01T00:00:00");

            xmlDoc.Elements().Last().SetAttributeValue("ИмяКонфигурацииИсточника", "БухгалтерияГосударственногоУчреждения");
            xmlDoc.Elements().Last().SetAttributeValue("ИмяКонфигурацииПриемника", "БухгалтерияГосударственногоУчреждения");
            xmlDoc.Elements().Last().SetAttributeValue("ИдПравилКонвертации", "20219f63-ee06-4cf5-aaef-f8fd37d6dcfa");
            xmlDoc.Elements().Last().SetAttributeValue("Комментарий", ""); //у нас по умолчанию будет пусто или формат

            // The folder is created before any read or save because the final Save writes into it,
            // and saving into a missing directory throws.
            if (!Directory.Exists(Environment.CurrentDirectory + "\\1cIntegration"))
                Directory.CreateDirectory(Environment.CurrentDirectory + "\\1cIntegration");

            //ищем файл правил обмена
            string pathIntegrationFile = Environment.CurrentDirectory + "\\1cIntegration\\PravObmena.xml";
            // Each later matching check overwrites pathIntegrationFile, so the default
            // PravObmena.xml is kept only when no sender and config pair matches. For example, a
            // UC_Plan sender with the редакция 2.0 string selects PravObmenaPlan2.xml, while the
            // same sender with any other config string keeps the default.
            if ((sender is WPF.Contracts.UC_ContractsDirectory) && config == "Бухгалтерия государственного учреждения, редакция 1.0") pathIntegrationFile = Environment.CurrentDirectory + "\\1cIntegration\\PravObmenaContractExecution1.xml";
            if (sender is WPF.Dogovors.UC_DogovorQualifiers) {
                if (config == "Бухгалтерия государственного учреждения, редакция 2.0") pathIntegrationFile = Environment.CurrentDirectory + "\\1cIntegration\\PravObmenaDogovor2.xml";
                if (config == "Бухгалтерия государственного учреждения, редакция 1.0") pathIntegrationFile = Environment.CurrentDirectory + "\\1cIntegration\\PravObmenaDogovor1.xml";
            }

            if (sender is WPF.Planning.UC_Plan)
            {
                if (config == "Бухгалтерия государственного учреждения, редакция 2.0") pathIntegrationFile = Environment.CurrentDirectory + "\\1cIntegration\\PravObmenaPlan2.xml";
                if (config == "Бухгалтерия государственного учреждения, редакция 1.0") pathIntegrationFile = Environment.CurrentDirectory + "\\1cIntegration\\PravObmenaPlan1.xml";
            }

            if (sender is WPF.Orders.UCOrders || sender is WPF.Competitions.UC_Competitions)
            {
                if (config == "Бухгалтерия государственного учреждения, редакция 2.0") pathIntegrationFile = Environment.CurrentDirectory + "\\1cIntegration\\PravObmenaZakupki2.xml";
                if (config == "Бухгалтерия государственного учреждения, редакция 1.0") pathIntegrationFile = Environment.CurrentDirectory + "\\1cIntegration\\PravObmenaZakupki1.xml";
            }

            //Читаем если такой есть
            if (File.Exists(pathIntegrationFile))
            {
                // When the chosen file is absent, the export still goes ahead without the rules
                // block. The loaded root is added as a child before any Объект, so it comes first
                // in the output.
                XDocument IntegrationFile = new XDocument(XElement.Load(pathIntegrationFile));
                //root it
                XElement el = IntegrationFile.Root;
                //добавляем в наш корень
                xmlDoc.Root.Add(el);
            }

            foreach (x1cObj x1cObj in mainListObj)
            {
                XElement obj = new XElement("Объект");
                obj.SetAttributeValue("Нпп", x1cObj.Npp);
                // The value depends only on config, so every KBK-type object in one export gets
                // the same type. Any config other than the редакция 2.0 string falls back to
                // СправочникСсылка.КБК.
                string kbkType = config == "Бухгалтерия государственного учреждения, редакция 2.0" ? "СправочникСсылка.КлассификационныеПризнакиСчетов" : "СправочникСсылка.КБК";
                if (x1cObj.PravName == "КлассификационныеПризнакиСчетов" || x1cObj.PravName == "КБК")
                    obj.SetAttributeValue("Тип", kbkType);
                else
                {
                    // An empty or null Type falls back to the СправочникСсылка prefix. Otherwise
                    // Type and the rule name are joined with a dot, so Type "ДокументСсылка" with
                    // PravName "Договор" gives "ДокументСсылка.Договор".
                    if (string.IsNullOrEmpty(x1cObj.Type))
                        obj.SetAttributeValue("Тип", "СправочникСсылка." + x1cObj.PravName);
                    else
                        obj.SetAttributeValue("Тип", x1cObj.Type + "." + x1cObj.PravName);
                }

                obj.SetAttributeValue("ИмяПравила", x1cObj.PravName);

                List<XElement> properties = new List<XElement>();
                // Link and its Props are read without a null check, so every object must carry a
                // Link, even one that ends up with no link element.
                foreach (x1cProp xmlProp in x1cObj.Link.Props)
                {
                    XElement property = createObjProperty1c(xmlProp.Name, xmlProp.Type, xmlProp.Value, xmlProp.Link);
                    properties.Add(property);
                }

                // Register-record objects get no link block; their Link properties are still built
                // above and then dropped.
                if (x1cObj.Type != "РегистрСведенийЗапись")
                {
                    obj.Add(createLink1c(x1cObj.Npp, properties.ToArray()));
                }

                //раздел элементы
                List<XElement> elements = new List<XElement>();
                foreach (x1cProp prop in x1cObj.Elements)
                {
                    elements.Add(createObjProperty1c(prop.Name, prop.Type, prop.Value, prop.Link));
                }

                // Adding a list adds each element as a separate child, and an empty list adds
                // nothing.
                obj.Add(elements);

                //наборы записей
                List<XElement> recordsSets = new List<XElement>();
                // A null RecordsSet is treated like an empty one, and the object gets no
                // НаборЗаписей.
                if (x1cObj.RecordsSet != null)
                {
                    foreach (x1cRecordsSet x1cRecordsSet in x1cObj.RecordsSet)
                    {
                        // Sets without records are skipped. Each other set becomes one
                        // НаборЗаписей holding a single Запись that contains all of its props.
                        if (x1cRecordsSet.Records.Count > 0)
                        {
                            //заполнение записей
                            List<XElement> records = new List<XElement>();
                            foreach (x1cProp prop in x1cRecordsSet.Records)
                            {
                                records.Add(createObjProperty1c(prop.Name, prop.Type, prop.Value, prop.Link));
                            }

                            XElement record = new XElement("Запись", records.ToArray());
                            recordsSets.Add(new XElement("НаборЗаписей", record));
                            //Добавляем атрибут сет записи
                            recordsSets.Last().SetAttributeValue("Имя", x1cRecordsSet.Name);
                        }

                    }

                    //добавляем в обьект коллекцию наборов записей
                }

                obj.Add(recordsSets);

                //тчшки
                List<XElement> tableParts = new List<XElement>();
                if (x1cObj.TablePart != null)
                {
                    foreach (x1cTablePart x1cTablePart in x1cObj.TablePart)
                    {
                        // One table part can yield two ТабличнаяЧасть elements with the same Имя.
                        // One comes from Records as a single Запись, and the other from RecordSet
                        // with one Запись per inner list.
                        if (x1cTablePart.Records.Count > 0)
                        {
                            //заполнение записей
                            List<XElement> records = new List<XElement>();
                            foreach (x1cProp prop in x1cTablePart.Records)
                            {
                                records.Add(createObjProperty1c(prop.Name, prop.Type, prop.Value, prop.Link));
                            }

                            XElement tablePart = new XElement("Запись", records.ToArray());
                            tableParts.Add(new XElement("ТабличнаяЧасть", tablePart));
                            tableParts.Last().SetAttributeValue("Имя", x1cTablePart.Name);
                        }

                        if (x1cTablePart.RecordSet.Count > 0)
                        {
                            List<XElement> rss = new List<XElement>();
                            // Each inner list is one row, so a RecordSet of three lists gives one
                            // ТабличнаяЧасть with three Запись children.
                            foreach (List<x1cProp> x1cRSs in x1cTablePart.RecordSet)
                            {
                                //заполнение записей
                                List<XElement> records = new List<XElement>();
                                foreach (x1cProp prop in x1cRSs)
                                {
                                    records.Add(createObjProperty1c(prop.Name, prop.Type, prop.Value, prop.Link));
                                }

                                rss.Add(new XElement("Запись", records.ToArray()));
                            }

                            if (rss != null)
                            {
                                tableParts.Add(new XElement("ТабличнаяЧасть", rss.ToArray()));
                                tableParts.Last().SetAttributeValue("Имя", x1cTablePart.Name);
                            }
                        }

                        
                    }
                }

                // Table parts are added after record sets, so the children of an Объект go in this
                // order: link, elements, record sets, table parts.
                obj.Add(tableParts);

                // Objects are appended after the rules block, in the order of mainListObj.
                xmlDoc.Root.Add(obj);
            }


            // The file name comes from the current time's default string with dots, slashes, spaces
            // and colons replaced so it is valid as a path. Two exports within the same second share
            // the name, and the later one overwrites the earlier.
            xmlDoc.Save(Environment.CurrentDirectory + "\\1cIntegration\\1c" + DateTime.Now.ToString().Replace('.', '_').Replace('/', '_').Replace(' ', 'T').Replace(':', '_') + ".xml");
        }
    }
}
