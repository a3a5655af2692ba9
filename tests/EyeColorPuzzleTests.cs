/*
 * Exercises the eye-colour puzzle, where clicking a ray and then a socket moves the ray into that
 * socket. The solver reports solved once every ray holds the socket of its own colour. Ray puts
 * each ray under a holder at (x, 0, 0), Socket places sockets at (x, 1, 0), and Move sends both
 * OnMouseDown messages and runs 1.1 s so the move finishes.
 */
using Quadanor.Riddlord.Data;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    public class EyeColorPuzzleTests : EngineTest
    {
        [Fact]
        public void RaysMoveIntoSocketsAndMatchingColoursSolve()
        {
            var solver = Inactive("Eye").AddComponent<EyeColorPuzzleSolver>();
            solver.OnSolved = new UnityEvent();
            int solved = 0;
            solver.OnSolved.AddListener(() => solved++);
            EyeColorRay red = Ray(PuzzleColor.Red, 0), blue = Ray(PuzzleColor.Blue, 1);
            solver.Rays = new() { red, blue };
            EyeColorSocket redSocket = Socket(PuzzleColor.Red, 5), blueSocket = Socket(PuzzleColor.Blue, 6);
            solver.gameObject.SetActive(true);
            Engine.Frame();

            // A ray may enter a socket of another colour. It takes the socket's position, and its
            // holder scale returns from 1.2 to 1.
            Move(red, blueSocket);
            Assert.True(red.transform.position == new Vector3(6, 1, 0));
            Assert.Equal(blueSocket, red.CurrentSocket);
            Assert.True(red.transform.parent.localScale == Vector3.one);
            Move(blue, redSocket);
            Assert.Equal(redSocket, blue.CurrentSocket);
            Assert.False(solver.IsSolved);

            // Blue taking the socket red holds pushes red out, back to its holder at the origin,
            // and the solve event stays unfired.
            Move(blue, blueSocket);
            Assert.Null(red.CurrentSocket);
            Assert.True(red.transform.position == Vector3.zero);
            Assert.Equal(blue, blueSocket.Ray);
            Assert.Equal(0, solved);

            // With both rays in matching sockets, the solver is solved and fires exactly once.
            Move(red, redSocket);
            Assert.True(solver.IsSolved);
            Assert.Equal(1, solved);
        }

        static void Move(EyeColorRay ray, EyeColorSocket socket)
        {
            ray.SendMessage("OnMouseDown");
            // Clicking a ray selects it, scaling its holder to 1.2.
            Assert.True(ray.transform.parent.localScale == 1.2f * Vector3.one);
            socket.SendMessage("OnMouseDown");
            Engine.RunFor(1.1f);
        }

        static EyeColorRay Ray(PuzzleColor color, float x)
        {
            var holder = new GameObject("Holder");
            holder.transform.position = new Vector3(x, 0, 0);
            var ray = new GameObject(color + "Ray").AddComponent<EyeColorRay>();
            ray.transform.SetParent(holder.transform, false);
            ray.Color = color;
            return ray;
        }

        static EyeColorSocket Socket(PuzzleColor color, float x)
        {
            var socket = new GameObject(color + "Socket").AddComponent<EyeColorSocket>();
            socket.transform.position = new Vector3(x, 1, 0);
            socket.Color = color;
            return socket;
        }
    }
}
