/*
 * Stand-in for the licence check of GAPIDrawHelper.dll. No licence can be had here, so every
 * id is refused.
 */
int ARMLS(const char *id)
{
    return 0;
}
