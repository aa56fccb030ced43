// Stand-in for the ADODB COM library (Microsoft ActiveX Data Objects): the program only
// declares a field of this type, so the connection has no members.
namespace ADODB
{
    public class Connection
    {
    }
}
