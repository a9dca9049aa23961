// Tests that create forms or controls must not run in parallel: the GDI+ layer of Mono crashes.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
