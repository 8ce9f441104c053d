/* Stand-in for the device's system call coredll.dll SystemIdleTimerReset (Windows CE), built by
 * stubs/Stubs.csproj as libcoredll.so, which Mono finds for "coredll.dll". The program calls it
 * every tick while "Keep Alive" is checked, to keep the device awake; a desktop has no such idle
 * timer to reset, so it does nothing. */
void SystemIdleTimerReset(void)
{
}
