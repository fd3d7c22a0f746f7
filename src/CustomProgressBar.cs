using System.Windows.Forms;

namespace VCUtility
{
    //清單列中的進度條, Name 為該列的 IP
    public class CustomProgressBar : ProgressBar
    {
    }
}
