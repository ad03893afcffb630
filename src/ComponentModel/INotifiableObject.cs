/*
 * Declares an object that raises both property-changing and property-changed events, plus a
 * settable IsNotifying flag.
 */
namespace CALNOREN.ComponentModel
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public interface INotifiableObject : INotifyPropertyChanging, INotifyPropertyChanged
    {
        bool IsNotifying { get; set; }
    }
}
