using System.Collections.Generic;
using System.Linq;

namespace FireFormInterfaces
{
    public static class SplitItemsByFormtype
    {
        /// <summary>Consecutive chunks of at most size items, in their order.</summary>
        public static List<List<object>> ChunkBy(List<object> items, int size)
        {
            return items.Chunk(size).Select(chunk => chunk.ToList()).ToList();
        }
    }
}
