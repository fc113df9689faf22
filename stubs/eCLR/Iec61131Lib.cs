// Stands in for the eCLR runtime's System.Iec61131Lib attributes, its ProgramContext and the ModulesEXTENDED library.
namespace System.Iec61131Lib
{
    public class PROGRAMAttribute : Attribute
    {
    }

    public class FUNCTION_BLOCKAttribute : Attribute
    {
    }
}

namespace ProConOS_eCLR
{
    public class ProgramContext
    {
    }
}

namespace ModulesEXTENDED
{
}
