/*
 * Image row holding raw bytes in mfiImage, a name and the long mfiIsDefault. Its MeterFunction
 * collection starts as an empty HashSet.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Shared.MeterDatabase.Entities
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MeterFunctionImage : IEntity
    {
        public MeterFunctionImage()
        {
            this.MeterFunction = new HashSet<MeterFunction>();
        }
        
        public long mfiId { get; set; }
        public string mfiName { get; set; }
        public byte[] mfiImage { get; set; }
        public long mfiIsDefault { get; set; }
        
        public ICollection<MeterFunction> MeterFunction { get; set; }
    }
}
