/*
 * Enumerates the orderings and the fixed-size subsets of a list. Both methods are C# iterators, so
 * nothing is computed until the results are enumerated. Permutations are built by recursion, with
 * each level appending one remaining item to the prefix. Combinations walk a boolean membership
 * map from one selection to the next, and each yielded array is a new copy.
 */
using System.Linq;
using System.Collections.Generic;
namespace Wizard
{
    public class AIMathematicsLibrary {

        public AIMathematicsLibrary()
        {
        }

        public IEnumerable<T[]> EnumeratePermutations<T>(List<T> numbers)
        {
            return _GetPermutations(new List<T>(), numbers);
        }

        private IEnumerable<T[]> _GetPermutations<T>(IEnumerable<T> seq, IEnumerable<T> numbers)
        {
            if (!numbers.Any())
            {
                yield return seq.ToArray();
                yield break;
            }
            foreach (var item in numbers)
            {
                // Items are removed by Equals, so repeated values drop out together: [1, 1, 2]
                // yields [1, 2] twice and [2, 1] twice, each of length two.
                var others = numbers.Where(x => !x.Equals(item));
                foreach (var permutation in _GetPermutations(seq.Concat(new[] { item }), others))
                {
                    yield return permutation;
                }
            }
        }

        public IEnumerable<T[]> EnumerateCombinations<T>(List<T> numbers, int selectCount)
        {
            // An empty list yields a single empty array, whatever selectCount is.
            if (numbers.Count == 0)
            {
                yield return numbers.ToArray();
                yield break;
            }
            // Starts with the first selectCount positions chosen. If selectCount is at least the
            // list length, every position is chosen and only that one array is produced.
            bool[] appearanceMap = new bool[numbers.Count];
            int index = 0;
            while (index < appearanceMap.Length)
            {
                if (index < selectCount)
                {
                    appearanceMap[index] = true;
                }
                else
                {
                    appearanceMap[index] = false;
                }
                index++;
            }

            bool hasNext = true;
            while (hasNext)
            {
                T[] subNumbers = numbers.FindAll(n =>
                {
                    // The position comes from IndexOf, so a repeated value follows the flag of its
                    // first occurrence.
                    int position = numbers.IndexOf(n);
                    return appearanceMap[position];
                }).ToArray();
                yield return subNumbers;
                hasNext = false;
                for (int i = 0; i < appearanceMap.Length - 1; i++)
                {
                    // Moves the first chosen position that has an unchosen right neighbour one
                    // step right, then packs the chosen positions to its left back to the start.
                    // For four items choosing two, the maps run 1100, 1010, 0110, 1001, 0101,
                    // 0011; after that no such pair exists and the loop ends.
                    if (appearanceMap[i] && !appearanceMap[i + 1])
                    {
                        appearanceMap[i] = false;
                        appearanceMap[i + 1] = true;
                        int leftTrueCount = 0;
                        for (int j = 0; j < i; j++)
                        {
                            if (appearanceMap[j])
                            {
                                leftTrueCount++;
                            }
                        }
                        if (leftTrueCount < i)
                        {
                            for (int k = 0; k < leftTrueCount; k++)
                            {
                                appearanceMap[k] = true;
                            }
                            for (int l = leftTrueCount; l < i; l++)
                            {
                                appearanceMap[l] = false;
                            }
                        }
                        hasNext = true;
                        break;
                    }
                }
            }
        }
    }
}
