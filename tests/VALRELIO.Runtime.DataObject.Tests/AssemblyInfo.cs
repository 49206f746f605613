using Xunit;

// EntityFactory's property events are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
