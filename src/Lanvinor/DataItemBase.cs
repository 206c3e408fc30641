using System;

namespace Lanvinor
{
    /// <summary>
    /// Base of the data models; an instance reads as true, a missing one as false.
    /// </summary>
    [Serializable]
    public class DataItemBase
    {
        public static implicit operator bool(DataItemBase item) => !ReferenceEquals(item, null);
    }
}
