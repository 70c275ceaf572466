// The library's files import these two namespaces and use nothing in them; they are declared
// here so that those imports resolve.
namespace Talrotro.Util.Dom.Compiler
{
}

namespace Talrotro.Util.NumericFormat
{
}
