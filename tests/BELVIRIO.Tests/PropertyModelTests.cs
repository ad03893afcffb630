/*
 * Checks the property model behind the grid. It covers which properties of Sample
 * TypeDescriptor.GetProperties lists and their sorted order, and how a descriptor reads
 * description, category and display name from attributes or defaults. It also covers how read-only
 * state is decided, how SetValue converts input and reports through ValueChanged or ValueError,
 * and which editor GetEditor picks. Sample holds one property of each kind needed, including an
 * indexer, a write-only property, a hidden one and two with Editor attributes. Get finds a single
 * descriptor by property name on a new Sample.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using CALNOREN.ComponentModel;
using CALNOREN.Xaml.UI.Controls;
using Silverlight.Host;
using Xunit;
using ColorConverter = CALNOREN.Xaml.UI.Media.ColorConverter;
using DisplayNameAttribute = CALNOREN.ComponentModel.DisplayNameAttribute;
using EditorAttribute = CALNOREN.ComponentModel.EditorAttribute;
using TypeDescriptor = CALNOREN.ComponentModel.TypeDescriptor;

namespace BELVIRIO.Tests
{
    public class PropertyModelTests
    {
        [Flags]
        public enum Access { None = 0, Read = 1, Write = 2 }

        public enum Shade { Light, Dark }

        public class Inner
        {
            public int Depth { get; set; }
        }

        public class Sample
        {
            /// <summary>
            /// The display name "Zeta" sorts this property last, even though its name is Alpha.
            /// </summary>
            [DisplayName("Zeta")]
            [Description("Shown last.")]
            [Category("Data")]
            public string Alpha { get; set; }

            public int Beta { get; set; }

            public string Computed { get { return "x"; } }

            [ReadOnly(true)]
            public int Locked { get; set; }

            [Browsable(false)]
            public int Hidden { get; set; }

            /// <summary>
            /// The indexer, WriteOnly and the Browsable(false) property do not appear in the listed
            /// properties.
            /// </summary>
            public int this[int index] { get { return index; } set { } }

            public int WriteOnly { set { } }

            public long Big { get; set; }
            public bool Flag { get; set; }
            public Shade Tone { get; set; }
            public Access Rights { get; set; }
            public DateTime When { get; set; }

            [TypeConverter(typeof(ColorConverter))]
            public Color Paint { get; set; }

            public List<string> Names { get; set; }
            public string[] Tags { get; set; }
            public Inner Child { get; set; }

            [Editor(typeof(StringValueEditor))]
            public List<string> Line { get; set; }

            /// <summary>
            /// Names an editor type that does not resolve; the enum editor chosen from the property
            /// type is expected instead.
            /// </summary>
            [Editor("No.Such.Editor")]
            public Shade Fallback { get; set; }
        }

        private static CALNORENPropertyDescriptor Get(string name)
        {
            // Single throws when no descriptor, or more than one, carries the name, so a
            // misspelled name fails at lookup.
            return TypeDescriptor.GetProperties(new Sample()).Single(d => d.Name == name);
        }

        // The property model: what GetProperties lists, and in which order once sorted.
        [Fact]
        public void GetPropertiesListsReadablePlainBrowsablePropertiesSortedByDisplayName()
        {
            // The comparer orders by DisplayName, not by Name, which is why the list ends with
            // Zeta whose Name is Alpha.
            var sorted = TypeDescriptor.GetProperties(new Sample()).Sort(CALNORENPropertyDescriptor.Comparer);

            Assert.Equal(
                new[] { "Beta", "Big", "Child", "Computed", "Fallback", "Flag", "Line", "Locked", "Names", "Paint", "Rights", "Tags", "Tone", "When", "Zeta" },
                sorted.Select(d => d.DisplayName));
            Assert.Equal("Alpha", sorted.Last().Name);
        }

        [Fact]
        public void DescriptorTakesDescriptionAndCategoryFromAttributesOrDefaults()
        {
            var alpha = Get("Alpha");
            var beta = Get("Beta");

            Assert.Equal("Shown last.", alpha.Description);
            Assert.Equal("Data", alpha.Category);
            // With no Description the descriptor gives an empty string, and with no Category it
            // gives CategoryAttribute.Default's category. The display name falls back to the
            // property name.
            Assert.Equal(string.Empty, beta.Description);
            Assert.Equal(CategoryAttribute.Default.Category, beta.Category);
            Assert.Equal("Beta", beta.DisplayName);
        }

        [Fact]
        public void ReadOnlyFollowsSetterAttributeAndForcing()
        {
            var beta = Get("Beta");
            var computed = Get("Computed");

            // A property is read-only when it has no setter or carries ReadOnly(true).
            // ForceSetReadOnly switches a settable property either way, but forcing false does not
            // make a setter-less property writable.
            Assert.False(beta.IsReadOnly);
            Assert.True(computed.IsReadOnly);
            Assert.True(Get("Locked").IsReadOnly);

            beta.ForceSetReadOnly(true);
            Assert.True(beta.IsReadOnly);
            beta.ForceSetReadOnly(false);
            Assert.False(beta.IsReadOnly);
            computed.ForceSetReadOnly(false);
            Assert.True(computed.IsReadOnly);
        }

        [Theory]
        [InlineData("Big", "0x10", 16L)]
        [InlineData("Beta", "42", 42)]
        [InlineData("Rights", "Read, Write", Access.Read | Access.Write)]
        [InlineData("Tone", Shade.Dark, Shade.Dark)]
        [InlineData("Alpha", null, null)]
        public void SetValueConvertsTextThroughTheConverterOrChangeType(string name, object value, object expected)
        {
            var sample = new Sample { Alpha = "a" };
            var descriptor = Get(name);
            int changed = 0;
            descriptor.ValueChanged += (s, e) => changed++;
            // Any ValueError fails the test, so every conversion here must succeed.
            descriptor.ValueError += (s, e) => Assert.Fail(e.Exception.ToString());

            descriptor.SetValue(sample, value);

            Assert.Equal(expected, descriptor.GetValue(sample));
            Assert.Equal(1, changed);
        }

        [Fact]
        public void SetValueConvertsTextThroughAConverterNamedByAttribute()
        {
            var sample = new Sample();

            // The TypeConverter attribute on Paint supplies ColorConverter, which turns the text
            // into the opaque red asserted below.
            Get("Paint").SetValue(sample, "#FF0000");

            Assert.Equal(Color.FromArgb(255, 255, 0, 0), sample.Paint);
        }

        [Theory]
        [InlineData("Big", "lots")]
        [InlineData("Beta", "lots")]
        [InlineData("Computed", "y")]
        public void FailedSetValueRaisesValueErrorOnceAndKeepsTheValue(string name, string text)
        {
            var sample = new Sample { Big = 7, Beta = 7 };
            var descriptor = Get(name);
            object before = descriptor.GetValue(sample);
            var errors = new List<Exception>();
            descriptor.ValueError += (s, e) => errors.Add(e.Exception);
            descriptor.ValueChanged += (s, e) => Assert.Fail("ValueChanged raised");

            descriptor.SetValue(sample, text);

            Assert.Single(errors);
            Assert.NotNull(errors[0]);
            Assert.Equal(before, descriptor.GetValue(sample));
        }

        [Theory]
        [InlineData("Flag", typeof(BooleanValueEditor))]
        [InlineData("Tone", typeof(EnumValueEditor))]
        [InlineData("Rights", typeof(EnumFlagValueEditor))]
        [InlineData("When", typeof(DateTimeValueEditor))]
        [InlineData("Paint", typeof(ColorValueEditor))]
        [InlineData("Alpha", typeof(StringValueEditor))]
        [InlineData("Big", typeof(StringValueEditor))]
        [InlineData("Names", typeof(CollectionValueEditor))]
        [InlineData("Tags", typeof(CollectionValueEditor))]
        [InlineData("Child", typeof(ObjectValueEditor))]
        [InlineData("Line", typeof(StringValueEditor))]
        [InlineData("Fallback", typeof(EnumValueEditor))]
        public void GetEditorPicksTheEditorForEachKindOfProperty(string name, Type editorType)
        {
            // Starts the host with no root before any editor is built.
            PluginHost.Start(null);
            var descriptor = Get(name);

            var editor = (PropertyGridEditor)descriptor.GetEditor();

            Assert.IsType(editorType, editor);
            // The created editor keeps the very descriptor that built it.
            Assert.Same(descriptor, editor.Descriptor);
        }
    }
}
