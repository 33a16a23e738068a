/* Stand-in of the one kernel32 call the Office add-ins make (Windows' kernel32 is not here):
 * the session of the active console is 0, the session Mono reports for every process. */
int WTSGetActiveConsoleSessionId(void)
{
    return 0;
}
