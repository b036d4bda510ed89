using Xunit;

// The engine stand-in's player loop and the game's singletons are process-wide: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
