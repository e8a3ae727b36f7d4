// Stand-in for SQLiteNetExtensions.Attributes (package SQLiteNetExtensions): the relationship attributes read by the
// *WithChildren calls. A relationship property is not a column of its own, so each attribute is an Ignore.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1
    }

    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        /// <summary>
        /// CascadeRead: a recursive read goes on into the objects this relationship loads.
        /// </summary>
        public CascadeOperation CascadeOperations { get; set; }

        internal bool IsCascadeRead => (CascadeOperations & CascadeOperation.CascadeRead) != 0;
    }

    /// <summary>
    /// A list of the objects whose [ForeignKey] points at this one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// The object that this one's [ForeignKey] property points at.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToOneAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// One object, linked by a [ForeignKey] on either side: this one's pointing at it, or its pointing at this one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToOneAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// A list linked through rows of the intermediate type, which has a [ForeignKey] to each side.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToManyAttribute : RelationshipAttribute
    {
        public ManyToManyAttribute(Type intermediateType)
        {
            IntermediateType = intermediateType;
        }

        public Type IntermediateType { get; }
    }

    /// <summary>
    /// The property is kept as JSON text in the named string property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TextBlobAttribute : RelationshipAttribute
    {
        public TextBlobAttribute(string textProperty)
        {
            TextProperty = textProperty;
        }

        public string TextProperty { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }
}
