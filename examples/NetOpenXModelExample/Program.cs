using NetOpenX.Rest.Client.Model.NetOpenX;
using NetOpenX.Rest.Model.Enums;
using Newtonsoft.Json;
using System;

namespace NetOpenXModelExample
{
    /// <summary>
    /// With no arguments: reads an ARPsPrimInfo record as JSON from standard input and prints it
    /// back as the model writes it. With "JTEnumName memberName": prints that member's number.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 2)
            {
                Type enumType = typeof(JTVTTipi).Assembly.GetType("NetOpenX.Rest.Model.Enums." + args[0], true);
                Console.WriteLine(Convert.ToInt32(Enum.Parse(enumType, args[1])));
                return;
            }

            ARPsPrimInfo record = JsonConvert.DeserializeObject<ARPsPrimInfo>(Console.In.ReadToEnd());
            Console.WriteLine(JsonConvert.SerializeObject(record, Formatting.Indented));
        }
    }
}
