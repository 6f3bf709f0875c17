/*
 * Holds a skip-all flag and a list of result codes that callers can query with Contains. Codes are
 * kept in a list, so adding one twice stores it twice, and Clear empties the list without
 * resetting the flag.
 */
using System.Collections.Generic;

namespace Cute
{
    class SkipCuteCheckResultCodes
    {
        private bool skipAll = false;

        private List<int> resultCodes = new List<int>();

        public void setSkipAll(bool pSkipAll)
        {
            skipAll = pSkipAll;
        }

        public bool isSkipAll()
        {
            return skipAll;
        }

        public void Add(int resultCode)
        {
            resultCodes.Add(resultCode);
        }

        public void Add(List<int> pResultCodes)
        {
            resultCodes.AddRange(pResultCodes);
        }

        public bool Contains(int resultCode)
        {
            return resultCodes.Contains(resultCode);
        }

        public void Clear()
        {
            resultCodes.Clear();
        }
    }
}
