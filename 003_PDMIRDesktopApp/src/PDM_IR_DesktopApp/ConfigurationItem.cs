namespace PDM_IR_DesktopApp
{
    /// <summary>
    /// A configuration saved in the module: its slot, name and settings.
    /// </summary>
    public class ConfigurationItem
    {
        public int Index;
        public string Name;
        public MODULECONFIG Config;

        public ConfigurationItem(int index, string name, MODULECONFIG config)
        {
            Index = index;
            Name = name;
            Config = config;
        }

        public override string ToString()
        {
            return Index + ": " + Name;
        }
    }
}
