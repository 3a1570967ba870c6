// Lets the toolkit stand-in (stubs/PhoneToolkit) put its controls in the element tree as the platform's own controls do.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PhoneToolkit")]
