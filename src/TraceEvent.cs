/// <summary>
/// Trace event identifiers, numbered 0 to 8 in declaration order.
/// </summary>
public enum TraceEvent
{
    Redpacket_combine,
    Redpacket_target,
    Redpacket_lucky,
    Props_pop,
    Click_icon,
    Withdraw_page,
    Redpacket_get_noads,
    Redpacket_get_ads,
    Target_finish,
}
