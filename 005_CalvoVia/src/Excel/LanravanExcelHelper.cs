/*
 * Sorts LanravanExcelFunction kinds into four groups of sixteen numbered kinds: output data,
 * output text, input data and input text. Each of the four base tests is a switch that starts from
 * false and turns true only on its sixteen listed names. IsText and IsData each join an output
 * test and an input test with a short-circuit or. The groups do not overlap, so no kind is both
 * text and data, and every kind outside 10 to 73 is neither.
 */
namespace CalvoVia.Excel
{
    public static class LanravanExcelHelper
    {

        /// <summary>
        /// True only for LanravanData through LanravanData16, values 10 to 25. A new numbered data
        /// kind has to be added here, or it counts as neither output nor input data.
        /// </summary>
        public static bool isOutPutData(LanravanExcelFunction.ELanravanFuncType functype)
        {
            // Starting at false makes every kind not listed below return false, including any int
            // cast to the enum that has no name; for example LanravanText (26), one past
            // LanravanData16, gives false.
            bool ok = false;
            switch(functype)
            {
                case LanravanExcelFunction.ELanravanFuncType.LanravanData:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData2:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData3:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData4:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData5:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData6:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData7:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData8:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData9:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData10:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData11:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData12:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData13:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData14:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData15:
                case LanravanExcelFunction.ELanravanFuncType.LanravanData16:
                    // All sixteen labels share this one body, so adding a kind to the group needs
                    // only another case label above it.
                    ok = true;
                    break;
             }
            return ok; 

        }
        /// <summary>
        /// True only for LanravanInput through LanravanInput16, values 42 to 57.
        /// </summary>
        public static bool IsInputData(LanravanExcelFunction.ELanravanFuncType functype)
        {

            // A value such as LanravanInputText (58), one past LanravanInput16, falls outside the
            // switch and keeps this false.
            bool ok = false;
            switch (functype)
            {
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput2:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput3:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput4:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput5:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput6:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput7:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput8:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput9:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput10:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput11:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput12:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput13:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput14:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput15:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInput16:
                    ok = true;
                    break;
            }
            return ok;


        }
        /// <summary>
        /// True only for LanravanText through LanravanText16, values 26 to 41.
        /// </summary>
        public static bool isOutPutText(LanravanExcelFunction.ELanravanFuncType functype)
        {

            // LanravanData16 (25) and LanravanInput (42), the neighbours on either side of this
            // range, both stay false here.
            bool ok = false;
            switch (functype)
            {
                case LanravanExcelFunction.ELanravanFuncType.LanravanText:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText2:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText3:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText4:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText5:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText6:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText7:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText8:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText9:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText10:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText11:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText12:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText13:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText14:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText15:
                case LanravanExcelFunction.ELanravanFuncType.LanravanText16:
                    ok = true;
                    break;
            }
            return ok;


        }
        /// <summary>
        /// True only for LanravanInputText through LanravanInputText16, values 58 to 73.
        /// </summary>
        public static bool IsInputText(LanravanExcelFunction.ELanravanFuncType functype)
        {

            // Matching by name rather than by the range 58 to 73 means the result follows the enum
            // names, whatever numbers they hold.
            bool ok = false;
            switch (functype)
            {
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText2:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText3:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText4:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText5:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText6:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText7:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText8:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText9:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText10:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText11:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText12:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText13:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText14:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText15:
                case LanravanExcelFunction.ELanravanFuncType.LanravanInputText16:
                    ok = true;
                    break;
            }
            return ok;


        }

        /// <summary>
        /// True for 26 to 41 and 58 to 73. Example: LanravanInputText3 (60) fails isOutPutText and
        /// passes IsInputText, so IsText gives true.
        /// </summary>
        public static bool IsText(LanravanExcelFunction.ELanravanFuncType functype)
        {
            // The input test runs only when the output test is false; both are plain switches, so
            // the order changes only the work done, not the result.
            return isOutPutText(functype) || IsInputText(functype); 
        }
        /// <summary>
        /// True for 10 to 25 and 42 to 57. Example: LanravanText5 (30) fails both isOutPutData and
        /// IsInputData, so IsData gives false, and SubComp (76) gives false as well.
        /// </summary>
        public static bool IsData(LanravanExcelFunction.ELanravanFuncType functype)
        {
            return isOutPutData(functype) || IsInputData(functype); 
        }
    }
}
