/*
 * Pairs an ItemExamin value with an item id; it is a plain class, not a BaseEntity, so it has no
 * TableName.
 */
using Reason.Common.Enums;

namespace Reason.Model
{
    public class ItemExaminInfo
    {
        public ItemExamin ItemExamin { get; set; }
        public long Item_Id { get; set; }
    }
}
