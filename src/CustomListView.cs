using System.Windows.Forms;

namespace VCUtility
{
    //裝置清單, 進度條放在其 Controls 中
    public class CustomListView : ListView
    {
    }
}
