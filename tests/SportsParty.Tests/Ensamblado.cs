// The engine stand-in is one static world: the tests take it in turn.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
