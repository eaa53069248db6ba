/*
 * Counts and totals for a cabinet shop order, indexed 0–12, with Id left unindexed. Fields 1–9
 * hold integer counts in the same order as ChangeCount 41–49 on CabinetShopOrder, followed by
 * decimal material, accessories and front-frame-exempt amounts.
 */
using System;
using CalvaTra.DataModels;

namespace CalvaTra.DataModels.Cabinets
{
    [CramTable]
    public class CabinetShopOrderPosted
    {
        public long Id { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so it reads DateTime.MinValue when never set.
        /// </summary>
        [CramField(0)] 
        public DateTime Spare0 { get; set; }
        [CramField(1)] 
        public int Doors { get; set; }
        [CramField(2)] 
        public int ShallowDrawers { get; set; }
        [CramField(3)] 
        public int Hinges { get; set; }
        [CramField(4)] 
        public int Knobs { get; set; }
        [CramField(5)] 
        public int Pulls { get; set; }
        [CramField(6)] 
        public int Backplates { get; set; }
        [CramField(7)] 
        public int OversizeDoors { get; set; }
        [CramField(8)] 
        public int DeepDrawers { get; set; }
        [CramField(9)] 
        public int Catches { get; set; }
        [CramField(10)] 
        public decimal MaterialAmount { get; set; }
        [CramField(11)] 
        public decimal AccessoriesAmount { get; set; }
        /// <summary>
        /// The attribute still applies across the blank line, to FrontFrameExemptAmount.
        /// </summary>
        [CramField(12)] 

        public decimal FrontFrameExemptAmount { get; set; }
    }
}
