/*
 * Creates an order and one order line by metadata name through EntityFactory, fills them with
 * typed setters and attaches the line to the order's "Lines" list. It then calls AcceptChanges,
 * changes Status, prints the change summary and the entity, and calls RejectChanges before
 * printing Status again. Status is set from EnumFactory.Parse with the enum's metadata name and an
 * item text.
 */
using System;
using VALRELIO.Runtime.DataObject.Entity;
using VALRELIO.Runtime.DataObject.Enums;
using VALRELIO.Runtime.DataObject.Extensions;

namespace VALRELIO.Runtime.DataObject.Example
{
    /// <summary>
    /// 示例：按元数据名称创建订单及其明细，接受、修改、查看变更，再回滚
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            VALRELIOEntity order = (VALRELIOEntity)EntityFactory.CreateEntity("Demo.Order");
            order.SetLong("ID", 1);
            order.SetString("Title", "Office supplies");
            order["Status"] = EnumFactory.Parse("Demo.OrderStatus", "New");

            VALRELIOEntity line = (VALRELIOEntity)EntityFactory.CreateEntity("Demo.OrderLine");
            line.SetLong("ID", 10);
            line.SetString("Product", "Pen");
            line.SetInteger("Quantity", 12);
            order.GetList<VALRELIOEntity>("Lines").Add(line);

            // AcceptChanges comes after all initial values are set and before the Status edit, so
            // the summary and RejectChanges that follow deal with that edit.
            order.AcceptChanges();
            order["Status"] = EnumFactory.Parse("Demo.OrderStatus", "Paid");

            ChangeSummary summary = order.GetChangeSummary();
            Console.WriteLine("State: " + summary.EntityState);
            Console.WriteLine("Changed properties: " + string.Join(", ", summary.ChangedProperties));
            Console.WriteLine("Entity:");
            Console.WriteLine(order);

            order.RejectChanges();
            // The indexer returns object, so the value is cast to VALRELIOEnum to read Name; the
            // cast throws if the stored value is any other type.
            Console.WriteLine("Status after RejectChanges: " + ((VALRELIOEnum)order["Status"]).Name);
        }
    }
}
