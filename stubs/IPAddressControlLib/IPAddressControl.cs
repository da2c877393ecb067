// Stand-in for the third-party IP address entry control: the program reads only its Text,
// so a plain TextBox takes the address as typed.
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : TextBox
    {
    }
}
