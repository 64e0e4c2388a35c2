using System;
using System.Linq;

namespace Common.Utilities.Console
{
    [Serializable]
    public class CommandSummary
    {
        public const char COMMAND_START = '/';
        public const char PARAMETR_SEPARATOR = ' ';

        public string name;
        public string description;
        public int acccessLevel;
        public ParametrSummary[] paramsData;

        /// <summary>
        /// Builds the command with its parameter names: name "give" with parameters "gold" and
        /// "amount" gives "/give gold amount". An empty paramsData gives just "/give".
        /// </summary>
        public string Command
        {
            get
            {
                return paramsData.Select(x => x.Parametr)
                    .Aggregate(COMMAND_START + name.ToString(), (x, y) => x + PARAMETR_SEPARATOR + y);
            }
        }
    }

    [Serializable]
    public class ParametrSummary
    {
        public string name;
        public string description;

        public string Parametr { get { return name; } }
    }
}
