// The program keeps its settings in static classes (ApplicationConfiguration), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
