/*
 * Base attribute record holding a text value, a makro, a parameter, an integer order, and source
 * table and variable names. DimAttribute and ChildrenFromFatherAttribute derive from it and write
 * its protected fields directly. The constructors convert the order string to an int and fall back
 * to -1 when the conversion fails.
 */
using System;

namespace CalvoVia.Project
{
    public class Attribute
    {
        protected string makro;
        protected string paramter;
        /// <summary>
        /// -1 is the order kept when parsing fails, and the parameterless constructor leaves it at
        /// -1.
        /// </summary>
        protected int order = -1;
        protected string text;
        protected string srctable;
        protected string srcvariable;
        public Attribute(string var, string text, string makro, string parameter, string order, int versionIN)
        {
            this.text = text;
            this.makro = makro;
            paramter = parameter;
            Srcvariable = var;
            IntVersion = versionIN;
            // Convert.ToInt32 returns 0 for a null string, so a null order gives 0 here. "" or
            // "abc" throws and is caught as -1, and "12" gives 12.
            try
            {
                this.order = Convert.ToInt32(order);
            }
            catch
            {
                this.order = -1;
            }
        }
        public Attribute(string text, string makro, string parameter, string order)
        {
            this.text = text;
            this.makro = makro;
            paramter = parameter;
            try
            {
                this.order = Convert.ToInt32(order);
            }
            catch
            {
                this.order = -1;
            }
        }
        public Attribute(string text, string makro, string order)
        {
            this.text = text;
            this.makro = makro;
            try
            {
                // A null order throws on Length and is caught, so this overload yields -1 for both
                // null and empty order.
                if (order.Length == 0)
                {
                    this.order = -1;
                }
                else
                {
                    this.order = Convert.ToInt32(order);
                }
            }
            catch
            {
                this.order = -1;
            }
        }
        public Attribute()
        {

        }
        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }
        public string Srctable
        {
            get
            {
                return srctable;
            }
            set
            {
                srctable = value;
            }
        }
        public string Srcvariable
        {
            get
            {
                return srcvariable;
            }
            set
            {
                srcvariable = value;
            }
        }
        public string Value
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }
        /// <summary>
        /// Set only by the six-argument constructor or by direct assignment.
        /// </summary>
        public int IntVersion { get; set; }
        public string Makro
        {
            get
            {
                // Trimming happens only on read; the setter stores the raw string, so "  SUM "
                // reads back as "SUM".
                if (makro == null)
                {
                    return null;
                }
                return makro.Trim();
            }
            set
            {
                makro = value;
            }
        }
        public string Parameter
        {
            get
            {
                return paramter;
            }
            set
            {
                paramter = value;
            }
        }
    }
}
