/*
 * Cleans both dates with Utility.CleanDate, then passes them and the location to
 * VoDepositDB.getFrom6061ReceivedList, returning its DataSet unchanged.
 */
using Deposit.DAL;
using Deposit.Model;
using BLL = BusinessRules;
using System.Data;
using Common;

namespace Deposit
{
    public class VoDeposit
    {
        public DataSet getFrom6061ReceivedList(string fdt, string tdt, string locID)
        {
            fdt = Utility.CleanDate(fdt);
            tdt = Utility.CleanDate(tdt);
            
            VoDepositDB dpdb = new VoDepositDB();
            return dpdb.getFrom6061ReceivedList( fdt,  tdt,  locID);
        }
    }
}
