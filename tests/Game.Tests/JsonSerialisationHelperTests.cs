/*
 * Saves a Drawing whose list holds a Circle and a plain Shape to a temporary file with
 * JsonSerialisationHelper, then loads it back. It checks that each entry returns as its own
 * runtime type with its fields. The helper must therefore record the concrete type of list
 * elements declared as the base class Shape.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class JsonSerialisationHelperTests
    {
        public class Shape
        {
            public string name;
        }

        public class Circle : Shape
        {
            public float radius;
        }

        public class Drawing
        {
            public List<Shape> shapes = new List<Shape>();
        }

        [Fact]
        public void SavedListKeepsDerivedTypeWhenLoadedBack()
        {
            // A random name in the temp folder keeps test runs from sharing a file.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var drawing = new Drawing();
            drawing.shapes.Add(new Circle { name = "sun", radius = 2.5f });
            drawing.shapes.Add(new Shape { name = "box" });

            JsonSerialisationHelper.Save(path, drawing);
            // The loaded result is cast to Drawing, and the file is deleted right after loading,
            // before the asserts run.
            var loaded = (Drawing)JsonSerialisationHelper.LoadFromFile<Drawing>(path);
            File.Delete(path);

            // IsType checks the exact type, so the first entry must come back as a Circle with its
            // radius intact.
            var circle = Assert.IsType<Circle>(loaded.shapes[0]);
            Assert.Equal(2.5f, circle.radius);
            // The plain Shape must not turn into a Circle, and its name survives the round trip.
            Assert.IsType<Shape>(loaded.shapes[1]);
            Assert.Equal("box", loaded.shapes[1].name);
        }
    }
}
