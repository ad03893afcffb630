/*
 * Tests the component model library's number, time, date and enum converters, its change-notifying
 * base class and notification extension methods, and several attributes. Each test builds its
 * subject directly and calls it with the invariant culture or a named one. It then compares the
 * results, or expects a FormatException, ArgumentException or ArgumentNullException for bad input.
 * Person exposes the base class's protected notification members so tests can call them. Record
 * subscribes to both events and turns their order into a string that can be compared. The one test
 * that changes CultureInfo.CurrentCulture restores it in a finally block.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using CALNOREN.ComponentModel;
using Xunit;
using Cm = CALNOREN.ComponentModel;

namespace BELVIRIO.Tests
{
    public class ComponentModelTests
    {
        /// <summary>
        /// Nested in the test class, so inside it Access means this enum with Execute, not the
        /// namespace-level Access that has Delete.
        /// </summary>
        [Flags]
        public enum Access { None = 0, Read = 1, Write = 2, Execute = 4 }

        public enum Shade { Light, Dark }

        /// <summary>
        /// Passed to every converter call that isn't about culture, so parsing and writing don't
        /// depend on the machine's settings.
        /// </summary>
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        // The number converters read decimal and "0x"/"&h" text and write decimal text.
        [Theory]
        [InlineData(typeof(Cm.Int64Converter), " -9000000000 ", -9000000000L, "-9000000000")]
        [InlineData(typeof(Cm.Int64Converter), "0x1F", 31L, "31")]
        [InlineData(typeof(Cm.SByteConverter), "-128", (sbyte)-128, "-128")]
        [InlineData(typeof(Cm.SByteConverter), "&h7f", (sbyte)127, "127")]
        [InlineData(typeof(Cm.UInt16Converter), "&HFFFF", (ushort)65535, "65535")]
        [InlineData(typeof(Cm.UInt32Converter), "4000000000", 4000000000u, "4000000000")]
        [InlineData(typeof(Cm.UInt64Converter), "0xFFFFFFFFFFFFFFFF", ulong.MaxValue, "18446744073709551615")]
        [InlineData(typeof(Cm.SingleConverter), "0.1", 0.1f, "0.1")]
        public void NumberConvertersReadDecimalAndHexTextAndWriteItBack(Type converterType, string text, object expected, string written)
        {
            // The theory passes the converter's type, so each converter must have a public
            // parameterless constructor for Activator to build it.
            var converter = (TypeConverter)Activator.CreateInstance(converterType);

            Assert.True(converter.CanConvertFrom(typeof(string)));
            // Assert.Equal on objects needs the boxed types to match, which is why the data casts
            // its values, as in (sbyte)-128 and 31L; a plain 31 would not equal a boxed long.
            Assert.Equal(expected, converter.ConvertFrom(null, Invariant, text));
            // Writing is always decimal whatever the input form: "0x1F" reads as 31 and writes
            // back as "31".
            Assert.Equal(written, converter.ConvertTo(null, Invariant, expected, typeof(string)));
        }

        /// <summary>
        /// Each line is bad in its own way: a group separator, non-hex digits, 128 above sbyte's
        /// 127, a negative unsigned value, a 33-bit hex value for a 32-bit type, and a hex prefix
        /// on a float. The test expects FormatException for all of them, overflow included.
        /// </summary>
        [Theory]
        [InlineData(typeof(Cm.Int64Converter), "1,000")]
        [InlineData(typeof(Cm.Int64Converter), "0xZZ")]
        [InlineData(typeof(Cm.SByteConverter), "128")]
        [InlineData(typeof(Cm.UInt16Converter), "-1")]
        [InlineData(typeof(Cm.UInt32Converter), "&h1FFFFFFFF")]
        [InlineData(typeof(Cm.UInt64Converter), "twelve")]
        [InlineData(typeof(Cm.SingleConverter), "0x10")]
        public void NumberConvertersTurnBadTextIntoFormatException(Type converterType, string text)
        {
            var converter = (TypeConverter)Activator.CreateInstance(converterType);

            Assert.Throws<FormatException>(() => converter.ConvertFrom(null, Invariant, text));
        }

        [Fact]
        public void SingleConverterUsesTheGivenCulturesNumberFormat()
        {
            var converter = new Cm.SingleConverter();
            var german = new CultureInfo("de-DE");

            // de-DE uses a comma as the decimal separator, so "2,25" reads as 2.25 and writes back
            // with the comma.
            Assert.Equal(2.25f, converter.ConvertFrom(null, german, "2,25"));
            Assert.Equal("2,25", converter.ConvertTo(null, german, 2.25f, typeof(string)));
        }

        [Fact]
        public void TimeSpanConverterReadsAndWritesConstantFormat()
        {
            var converter = new Cm.TimeSpanConverter();
            var span = new TimeSpan(1, 2, 3, 4);

            // Surrounding spaces are trimmed, and the text follows the d.hh:mm:ss form, which is 1
            // day, 2 hours, 3 minutes and 4 seconds.
            Assert.Equal(span, converter.ConvertFrom(null, Invariant, " 1.02:03:04 "));
            Assert.Equal("1.02:03:04", converter.ConvertTo(null, Invariant, span, typeof(string)));
            Assert.Throws<FormatException>(() => converter.ConvertFrom(null, Invariant, "soon"));
        }

        [Fact]
        public void DateTimeConverterWritesInvariantTextThatReadsBackAndEmptyForMinValue()
        {
            var converter = new Cm.DateTimeConverter();
            var day = new DateTime(2024, 3, 5);
            var moment = new DateTime(2024, 3, 5, 14, 30, 15);

            // A value with no time of day is written as year-month-day only; one with a time gets
            // the longer date-and-time text on the next line.
            Assert.Equal("2024-03-05", converter.ConvertTo(null, Invariant, day, typeof(string)));
            Assert.Equal("03/05/2024 14:30:15", converter.ConvertTo(null, Invariant, moment, typeof(string)));
            Assert.Equal(day, converter.ConvertFrom(null, Invariant, "2024-03-05"));
            Assert.Equal(moment, converter.ConvertFrom(null, Invariant, "03/05/2024 14:30:15"));
            Assert.Equal(DateTime.MinValue, converter.ConvertFrom(null, Invariant, "   "));
            Assert.Equal(string.Empty, converter.ConvertTo(null, Invariant, DateTime.MinValue, typeof(string)));
        }

        [Fact]
        public void DateTimeConverterWritesTheGivenCultureNotTheCurrentOne()
        {
            var converter = new Cm.DateTimeConverter();
            var german = new CultureInfo("de-DE");
            var moment = new DateTime(2024, 3, 5, 14, 30, 0);
            var saved = CultureInfo.CurrentCulture;
            // InvariantCulture is read-only, so it is cloned before its separators are changed.
            var current = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // The current culture gets '-' and '.' separators. If the converter used it instead of
            // the given culture, the expected German '.' dates and ':' times would not match.
            current.DateTimeFormat.DateSeparator = "-";
            current.DateTimeFormat.TimeSeparator = ".";
            try
            {
                CultureInfo.CurrentCulture = current;

                Assert.Equal("05.03.2024 14:30", converter.ConvertTo(null, german, moment, typeof(string)));
                Assert.Equal("05.03.2024", converter.ConvertTo(null, german, moment.Date, typeof(string)));
                Assert.Equal(moment, converter.ConvertFrom(null, german, "05.03.2024 14:30"));
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void EnumConverterReadsNamesAndFlagListsAndWritesThemBack()
        {
            var shades = new Cm.EnumConverter(typeof(Shade));
            var access = new Cm.EnumConverter(typeof(Access));

            // Name lookup ignores case, while writing uses the member's declared casing.
            Assert.Equal(Shade.Dark, shades.ConvertFrom(null, Invariant, "dark"));
            Assert.Equal("Dark", shades.ConvertTo(null, Invariant, Shade.Dark, typeof(string)));
            // Flags read and write as a comma-and-space separated list of member names.
            Assert.Equal(Access.Read | Access.Execute, access.ConvertFrom(null, Invariant, "Read, Execute"));
            Assert.Equal("Read, Execute", access.ConvertTo(null, Invariant, Access.Read | Access.Execute, typeof(string)));
        }

        [Fact]
        public void EnumConverterConvertsEnumArraysBothWays()
        {
            var access = new Cm.EnumConverter(typeof(Access));
            var shades = new Cm.EnumConverter(typeof(Shade));

            Assert.True(access.CanConvertFrom(typeof(Enum[])));
            // Array members are ORed together whatever their order: Write (2) and Read (1) give 3,
            // which is Read | Write.
            Assert.Equal(Access.Read | Access.Write, access.ConvertFrom(null, Invariant, new Enum[] { Access.Write, Access.Read }));
            Assert.Equal(new Enum[] { Access.Read, Access.Execute }, access.ConvertTo(null, Invariant, Access.Read | Access.Execute, typeof(Enum[])));
            Assert.Equal(new Enum[] { Access.None }, access.ConvertTo(null, Invariant, Access.None, typeof(Enum[])));
            // Bit 8 has no name but still comes out as its own element, (Access)8, after Write.
            Assert.Equal(new Enum[] { Access.Write, (Access)8 }, access.ConvertTo(null, Invariant, Access.Write | (Access)8, typeof(Enum[])));
            // A non-flags enum gives a one-element array holding the value.
            Assert.Equal(new Enum[] { Shade.Dark }, shades.ConvertTo(null, Invariant, Shade.Dark, typeof(Enum[])));
        }

        /// <summary>
        /// This Access has no Delete member. One bad name in a list fails the whole text, and an
        /// empty string fails too.
        /// </summary>
        [Theory]
        [InlineData("Delete")]
        [InlineData("Read, Delete")]
        [InlineData("")]
        public void EnumConverterRejectsABadNameWithFormatException(string text)
        {
            var access = new Cm.EnumConverter(typeof(Access));

            Assert.Throws<FormatException>(() => access.ConvertFrom(null, Invariant, text));
        }

        [Fact]
        public void GenericTypeConverterParsesTheExactEnumName()
        {
            var converter = new GenericTypeConverter<Access>();

            Assert.Equal(Access.Write, converter.ConvertFrom(null, Invariant, "Write"));
            // Unlike EnumConverter, this converter matches case exactly and reports a mismatch as
            // ArgumentException, not FormatException.
            Assert.Throws<ArgumentException>(() => converter.ConvertFrom(null, Invariant, "write"));
        }

        private class Person : NotifiableObject
        {
            private string name;
            public int Field;

            public string Name
            {
                get { return name; }
                set
                {
                    // Changing is raised before the field is assigned and Changed after it, which
                    // gives the "-Name+Name" order that Record sees.
                    OnPropertyChanging(() => Name);
                    name = value;
                    OnPropertyChanged(() => Name);
                }
            }

            /// <summary>
            /// A setter that lets tests reach IsNotifying from inside the class, beside the
            /// interface cast used in the test at 203.
            /// </summary>
            public bool Notifying { set { IsNotifying = value; } }
            public void Changing(string propertyName) { OnPropertyChanging(propertyName); }
            public void Changed(string propertyName) { OnPropertyChanged(propertyName); }
            public void Changed(params string[] propertyNames) { OnPropertyChanged(propertyNames); }
            /// <summary>
            /// Field is a field, not a property, and the test at 215 expects the expression form to
            /// reject it.
            /// </summary>
            public void ChangedByField() { OnPropertyChanged(() => Field); }
            /// <summary>
            /// A constant expression names no member at all, which the test at 215 also expects to
            /// be rejected.
            /// </summary>
            public void ChangingByValue() { OnPropertyChanging(() => 5); }
            public void NotifyName(PropertyChangedEventHandler handler) { handler.NotifyPropertyChanged(() => Name); }
            public void NotifyNameChanging(PropertyChangingEventHandler handler) { handler.NotifyPropertyChanging(() => Name); }
        }

        private static string Record(Person person)
        {
            // Each call captures its own log. Handlers left on the same person by an earlier call
            // write to that earlier, discarded string, so the returned text holds only this call's
            // events.
            string log = string.Empty;
            ((INotifyPropertyChanging)person).PropertyChanging += (s, e) => log += "-" + e.PropertyName;
            ((INotifyPropertyChanged)person).PropertyChanged += (s, e) => log += "+" + e.PropertyName;
            person.Name = "Ann";
            // The params overload raises one changed event per name in order, and no changing
            // events.
            person.Changed("A", "B");
            return log;
        }

        // Changing then changed, named by expression or by name.
        [Fact]
        public void NotifiableObjectRaisesChangingThenChangedByExpressionAndName()
        {
            Assert.Equal("-Name+Name+A+B", Record(new Person()));
        }

        [Fact]
        public void NotifiableObjectIsSilentWhileNotNotifying()
        {
            var person = new Person();
            ((INotifiableObject)person).IsNotifying = false;
            Assert.Equal(string.Empty, Record(person));
            Assert.Equal("Ann", person.Name);

            person.Notifying = true;
            Assert.Equal("-Name+Name+A+B", Record(person));
        }

        [Fact]
        public void NotifiableObjectRejectsBadNamesEvenWhenMuted()
        {
            var person = new Person();
            person.Notifying = false;

            // Name checks run even while notifications are off: null gives ArgumentNullException,
            // and empty or whitespace text gives ArgumentException.
            Assert.Throws<ArgumentNullException>(() => person.Changing(null));
            Assert.Throws<ArgumentException>(() => person.Changing(""));
            Assert.Throws<ArgumentException>(() => person.Changing("  "));
            Assert.Throws<ArgumentNullException>(() => person.Changed((string)null));
            Assert.Throws<ArgumentException>(() => person.Changed(""));
            Assert.Throws<ArgumentNullException>(() => person.Changed((string[])null));
            Assert.Throws<ArgumentException>(() => person.ChangedByField());
            Assert.Throws<ArgumentException>(() => person.ChangingByValue());
        }

        [Fact]
        public void PropertyChangedExtensionsSendTheOwnerAndThePropertyName()
        {
            var person = new Person();
            object sender = null;
            string log = string.Empty;
            person.NotifyName((s, e) => { sender = s; log += "+" + e.PropertyName; });
            person.NotifyNameChanging((s, e) => log += "-" + e.PropertyName);
            // A null handler is accepted and logs nothing.
            person.NotifyName(null);
            Action<string> notifier = n => log += "!" + n;
            notifier.NotifyPropertyAction(() => person.Name);

            Assert.Same(person, sender);
            Assert.Equal("+Name-Name!Name", log);
            // An expression that does more than read a member, here Length + 1, is rejected with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => notifier.NotifyPropertyAction(() => person.Name.Length + 1));
        }

        // Attribute values, equality and defaults.
        [Fact]
        public void EditorAttributesEqualWhenTheyNameTheSameType()
        {
            var byType = new Cm.EditorAttribute(typeof(Person));
            var byName = new Cm.EditorAttribute(typeof(Person).AssemblyQualifiedName);

            // An attribute built from a Type equals one built from that type's assembly-qualified
            // name, and their hash codes match too.
            Assert.Equal(byType, byName);
            Assert.Equal(byType.GetHashCode(), byName.GetHashCode());
            Assert.NotEqual(byType, new Cm.EditorAttribute(typeof(Access)));
            // The parameterless form has an empty type name rather than null.
            Assert.Equal(string.Empty, new Cm.EditorAttribute().EditorTypeName);
            Assert.Throws<ArgumentNullException>(() => new Cm.EditorAttribute((Type)null));
            Assert.Throws<ArgumentException>(() => new Cm.EditorAttribute(" "));
        }

        [Fact]
        public void DisplayNameAttributeRejectsAMissingName()
        {
            Assert.Throws<ArgumentNullException>(() => new Cm.DisplayNameAttribute(null));
            // An empty name is reported as ArgumentNullException, the same as null, not as
            // ArgumentException.
            Assert.Throws<ArgumentNullException>(() => new Cm.DisplayNameAttribute(""));
        }

        [Fact]
        public void ParenthesizeAndPasswordAttributesDefaultToFalse()
        {
            Assert.False(Cm.ParenthesizePropertyNameAttribute.Default.NeedParenthesis);
            // A new attribute with no arguments counts as the default, and one made with true does
            // not.
            Assert.True(((Attribute)new Cm.ParenthesizePropertyNameAttribute()).IsDefaultAttribute());
            Assert.False(new Cm.ParenthesizePropertyNameAttribute(true).IsDefaultAttribute());
            Assert.Equal(new Cm.ParenthesizePropertyNameAttribute(true), new Cm.ParenthesizePropertyNameAttribute(true));

            // No and Default are the same instance, so comparing by reference works for this
            // attribute.
            Assert.Same(Cm.PasswordPropertyTextAttribute.No, Cm.PasswordPropertyTextAttribute.Default);
            Assert.True(Cm.PasswordPropertyTextAttribute.Yes.Password);
            Assert.True(((Attribute)new Cm.PasswordPropertyTextAttribute()).IsDefaultAttribute());
            Assert.False(Cm.PasswordPropertyTextAttribute.Yes.IsDefaultAttribute());
            Assert.Equal(Cm.PasswordPropertyTextAttribute.Yes, new Cm.PasswordPropertyTextAttribute(true));
        }
    }
}
