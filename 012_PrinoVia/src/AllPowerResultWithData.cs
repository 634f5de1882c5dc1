/*
 * Pairs an AllPowerResult with a byte array so both travel as one object; the constructor stores
 * both references without copying the array.
 */
using System;
using CalvoVia.AllPower;

namespace PrinoVia {
    public class AllPowerResultWithData {
        public AllPowerResult AllPowerResult { get; set; }

        public byte[] NettoData { get; set; }

        public AllPowerResultWithData(AllPowerResult allPowerResultIn, byte[] nettoDataIn) {
            // An exception in these assignments goes to Helpers.Logger.Log instead of reaching the
            // caller.
            try {
                this.AllPowerResult = allPowerResultIn;
                this.NettoData = nettoDataIn;
            }
            catch (Exception ex) { Helpers.Logger.Log(ex); }
            return;
        }// end Constructor public AllPowerResultWithData
    }// end Class public AllPowerResultWithData
}// end Namespace PrinoVia
