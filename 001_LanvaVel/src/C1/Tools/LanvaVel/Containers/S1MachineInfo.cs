using System.Collections.Generic;

namespace C1.Tools.LanvaVel.Containers
{
    /// <summary>
    /// The usage data sent for this machine, with the installs it made.
    /// </summary>
    public class S1MachineInfo
    {
        #region Properties
        public string MachineID { get => _machineId; set => _machineId = value; }
        public string OS { get => _os; set => _os = value; }
        public string VS { get => _vs; set => _vs = value; }
        public string Source { get => _source; set => _source = value; }
        public string SourceVersion { get => _sourceVersion; set => _sourceVersion = value; }
        public bool LogUsageData { get => _logUsageData; set => _logUsageData = value; }
        public int CustomerId { get => _customerId; set => _customerId = value; }
        public int Mode { get => _mode; set => _mode = value; }
        public List<S1Transaction> Transactions { get => _transactions; set => _transactions = value; }
        #endregion
        #region Fields
        string _machineId;
        string _os;
        string _vs;
        string _source;
        string _sourceVersion;
        bool _logUsageData;
        int _customerId;
        int _mode;
        List<S1Transaction> _transactions;
        #endregion
    }
}
