/*
 * Protobuf contracts for annotation shapes. Each StarAnnotation carries its kind, fore and back
 * colors, text, and a box given as integer Top, Left, Width and Height, written as members 1 to 8.
 * StarAnnotations wraps them in a list that its constructor creates empty.
 */
using System;
using System.Collections.Generic;
using CalvoVia.Appearance;
using ProtoBuf;

namespace CalvoVia.Controls
{
    [ProtoContract]
    public class StarAnnotations
    {
        public StarAnnotations()
        {
            AnnotationList = new List<StarAnnotation>(); 
        }
        [ProtoMember(1)]
        public List<StarAnnotation> AnnotationList{get;set;}
    }
    [ProtoContract]
    public class StarAnnotation
    {
        #region "Types"
        public enum EAnnotationType
        {
            None = 0, Circle = 1, Rect = 2, Arrow = 3, Bubble = 4, Text = 5
        }
        #endregion "EAnnotations"

        [ProtoMember(1)]
        public EAnnotationType AnnotationType{get;set;}
        [ProtoMember(2)]
        public ArgbColor ForeColor{get;set;}
        [ProtoMember(3)]
        public ArgbColor BackColor{get;set;}
        [ProtoMember(4)]
        public string Text{get;set;}
        [ProtoMember(5)]
        public int Top{get;set;}
        [ProtoMember(6)]
        public int Left{get;set;}
        [ProtoMember(7)]
        public int Width{get;set;}
        [ProtoMember(8)]
        public int Height{get;set;}
        /// <summary>
        /// Tag has no ProtoMember, so it is never written and is null on a copy read back from the
        /// wire.
        /// </summary>
        public Object Tag { get; set; }

        
       

     
    }
}
