/*
 * Row shape for the templates table. It holds ten gcast address slots, ten mcast address slots,
 * ten mcast ports whose numbers match the address slots by name, and a volume level.
 */
using System;

namespace ZoneController.Database.Entity
{
    public class Template
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Each slot is its own column rather than a child row, so the number of slots is fixed at
        /// ten per template.
        /// </summary>
        public string gcast1_add { get; set; }
        public string gcast2_add { get; set; }
        public string gcast3_add { get; set; }
        public string gcast4_add { get; set; }
        public string gcast5_add { get; set; }
        public string gcast6_add { get; set; }
        public string gcast7_add { get; set; }
        public string gcast8_add { get; set; }
        public string gcast9_add { get; set; }
        public string gcast10_add { get; set; }

        public string mcast1_add { get; set; }
        public string mcast2_add { get; set; }
        public string mcast3_add { get; set; }
        public string mcast4_add { get; set; }
        public string mcast5_add { get; set; }
        public string mcast6_add { get; set; }
        public string mcast7_add { get; set; }
        public string mcast8_add { get; set; }
        public string mcast9_add { get; set; }
        public string mcast10_add { get; set; }

        /// <summary>
        /// The ports are non-nullable ints, so a port that was never set is stored as 0, while an
        /// unset address stays null.
        /// </summary>
        public int mcast1_port { get; set; }
        public int mcast2_port { get; set; }
        public int mcast3_port { get; set; }
        public int mcast4_port { get; set; }
        public int mcast5_port { get; set; }
        public int mcast6_port { get; set; }
        public int mcast7_port { get; set; }
        public int mcast8_port { get; set; }
        public int mcast9_port { get; set; }
        public int mcast10_port { get; set; }

        /// <summary>
        /// Maps to a REAL column in SQLite, according to the model in the migration.
        /// </summary>
        public double volume { get; set; }
    }
}
