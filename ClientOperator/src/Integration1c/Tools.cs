/*
 * Makes random 36-character identifiers in the dashed hex layout used for object GUIDs in the 1C
 * exchange.
 */
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Client.Operator.WPF.Contracts;
using Velvotra.Client.Operator.WPF.Dogovors;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Client.Operator.WPF.Competitions;
using System;
using System.Windows.Forms;

namespace Velvotra.Client.Operator.Integration1с
{
    public class Tools
    {
        /// <summary>
        /// Seeded from the clock ticks cast to int, so each Tools instance draws its own sequence.
        /// </summary>
        public Random rand = new Random((int)DateTime.Now.Ticks);
        //генератор GUID для 1С
        public string randomGuid1c()
        {
            string guidSymbols = @"0123456789abcdef";
            string rGuid = string.Empty;

            // Example: positions 8, 13, 18 and 23 get a dash and the other 32 get a random hex
            // digit, giving the 8-4-4-4-12 layout.
            for (int i = 0; i < 36; i++)
            {
                int index = rand.Next(16);
                switch (i)
                {
                    case 8:
                        break;
                    case 13:
                        break;
                    case 18:
                        break;
                    case 23:
                        break;
                    default:
                        rGuid = rGuid + guidSymbols[index].ToString();
                        continue;
                }
                rGuid = rGuid + "-";
            }
            return rGuid;
        }
    }
}
