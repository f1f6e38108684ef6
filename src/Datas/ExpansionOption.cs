/*
 * Holds a label and an enabled flag for one expansion option; each setter raises PropertyChanged
 * so that bound views refresh.
 */
namespace TextExp.Datas
{
    /// <summary>
    /// 置換と関係しているデータ
    /// </summary>
    public class ExpansionOption : ObservableObject
    {
        private string label;
        public string Label
        {
            get => label;
            set => this.SetProperty(ref label, value);
        }

        private bool isEnabled;
        public bool IsEnabled
        {
            get => isEnabled;
            set => this.SetProperty(ref isEnabled, value);
        }
    }
}
