namespace Deposit.Model
{
    /// <summary>
    /// Column names of the deposit status table (used through ToString()); names differing only in
    /// case name the same column.
    /// </summary>
    public enum enumDpColums
    {
        AcActId,
        AcMastId,
        AcSubId,
        AcSuperId,
        CollectorSubId,
        DT,
        DiscriIntRate,
        DpAmt,
        Dt,
        InstAmt,
        IntCalPrdType,
        IntFromDt,
        IntRate,
        IntRoundOff,
        IntToPr,
        IntType,
        IntwlPrd,
        IntwlPrdType,
        IsCalcPint,
        IsDisInt,
        MatAmt,
        MatDt,
        PintRate,
        _BALINT,
        _BALPINT,
        _Bal,
        _BalInt,
        _BalTotInt,
        _Dt,
        _INTPAYABLE,
        _INTPAYABLEACMASTID,
        _TOTCURPAIDINT,
        _TOTINT,
        _TOTPINT,
        _TOTPINTRCVD,
        _TotBonusInt,
        _TotExcessPaidInt,
        _TotPaidBonusInt,
        _TotPaidInt,
        prdd,
        prdm,
        prdy
    }
}
