public enum SeagullState
{
    None,
    Hover,
    Dive,
    Peck,
    Ruva,
    FlyAway,
    Dead
}
